// Stand-in for Unity's value types, input, screen and device information.
using System;
using System.Collections.Generic;

namespace UnityEngine {
  public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => new Vector2(0, 0);
    public static Vector2 one => new Vector2(1, 1);
    public static Vector2 right => new Vector2(1, 0);
    public float magnitude => (float) Math.Sqrt(x * x + y * y);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.x * f, a.y * f);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public override string ToString() => $"({x:F2}, {y:F2})";
  }

  public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public float magnitude => (float) Math.Sqrt(x * x + y * y + z * z);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
  }

  public struct Color {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
  }

  public struct Rect {}

  public static class Mathf {
    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    public static float Sin(float f) => (float) Math.Sin(f);
  }

  public static class Random {
    static readonly System.Random random = new System.Random();

    public static Vector3 onUnitSphere {
      get {
        var v = new Vector3(next(), next(), next());
        // Normalizes a random point from a cube, so directions are not evenly spread over the
        // sphere as Unity's are; a point shorter than 0.001 gives (1, 0, 0).
        return v.magnitude < 1e-3f ? new Vector3(1, 0, 0) : v * (1 / v.magnitude);
      }
    }

    static float next() => (float) random.NextDouble() * 2 - 1;
  }

  public static class Screen {
    /// <summary>
    /// A settable field fixed at 1280 in this stub; Unity reports the real screen width.
    /// </summary>
    public static int width = 1280;
  }

  public static class SystemInfo {
    public static string deviceUniqueIdentifier => Environment.MachineName;
  }

  public enum KeyCode { Space, A, S, LeftArrow, RightArrow, LeftShift, JoystickButton0, JoystickButton1 }

  /// <summary>Set by the host: keys held, the first mouse button, the pointer and the tilt.</summary>
  public static class Input {
    static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
    public static bool mouseButton;
    public static Vector3 mousePosition, acceleration;

    public static void setKey(KeyCode key, bool pressed) {
      if (pressed ? held.Add(key) : held.Remove(key)) (pressed ? down : up).Add(key);
    }

    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static bool GetKeyUp(KeyCode key) => up.Contains(key);
    /// <summary>
    /// Only button 0 can read as held here; Unity also reports the right and middle buttons.
    /// </summary>
    public static bool GetMouseButton(int button) => button == 0 && mouseButton;

    internal static void endFrame() {
      down.Clear();
      up.Clear();
    }
  }
}
