// Stand-in for Unity's components: plain 2D physics with trigger enters, camera, sprites, audio and WWW.
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine {
  public static class Physics2D {
    public static Vector2 gravity;
  }

  public enum RigidbodyInterpolation2D { None, Interpolate }

  public class Rigidbody2D : Component {
    public Vector2 velocity;
    public float angularVelocity, rotation, mass = 1, gravityScale = 1;
    public RigidbodyInterpolation2D interpolation;
    Vector2 force;
    float torque;

    public void AddForce(Vector2 force) => this.force += force;
    public void AddTorque(float torque) => this.torque += torque;

    internal void step(float dt) {
      velocity += (Physics2D.gravity * gravityScale + force * (1 / mass)) * dt;
      angularVelocity += torque / mass * dt;
      rotation += angularVelocity * dt;
      transform.position += (Vector3) (velocity * dt);
      force = Vector2.zero;
      torque = 0;
    }
  }

  /// <summary>A box of size, or a circle of radius when size is zero, around the object's position.</summary>
  public class Collider2D : Component {
    public bool isTrigger;
    public float radius = 0.5f;
    public Vector2 size;

    Vector2 half => size.magnitude > 0 ? size * 0.5f : new Vector2(radius, radius);

    internal bool overlaps(Collider2D other) {
      Vector2 d = transform.position - other.transform.position;
      return Math.Abs(d.x) < half.x + other.half.x && Math.Abs(d.y) < half.y + other.half.y;
    }
  }

  public enum TransparencySortMode { Default, Orthographic }

  public class Camera : Component {
    public TransparencySortMode transparencySortMode;
  }

  public class Sprite : Object {}

  public class SpriteRenderer : Component {
    public Color color;
    public Sprite sprite;
  }

  public class AudioClip : Object {}

  public class AudioSource : Component {
    public float pitch = 1;
    public void Play() {}
    public void Stop() {}
    public void PlayOneShot(AudioClip clip, float volume = 1) {}
  }

  /// <summary>Fetches a file:// or http:// URL at once; error holds why it failed.</summary>
  public class WWW {
    public readonly string text, error;

    public WWW(string url) {
      try {
        text = url.StartsWith("file://") ? File.ReadAllText(new Uri(url).LocalPath) : new HttpClient().GetStringAsync(url).Result;
      }
      catch (Exception e) { error = e.GetBaseException().Message; }
    }
  }
}
