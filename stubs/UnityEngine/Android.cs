// Stand-in for Unity's Android bridge: calls go by name to a C# stand-in of the named Java class, and
// the Java side reaches a proxy's methods by name.
using System;
using System.Reflection;

namespace UnityEngine {
  public delegate void AndroidJavaRunnable();

  public class AndroidJavaObject {
    readonly object target;

    public AndroidJavaObject(string className, params object[] args) : this(Activator.CreateInstance(Type.GetType(className), args)) {}
    internal AndroidJavaObject(object target) { this.target = target; }

    public void Call(string method, params object[] args) => invoke(method, args);

    public T Call<T>(string method, params object[] args) {
      var result = invoke(method, args);
      return result is T t ? t : (T) (object) new AndroidJavaObject(result);
    }

    object invoke(string method, object[] args) =>
      method == "toString" ? target.ToString() : target.GetType().GetMethod(method).Invoke(target, args);
  }

  public class AndroidJavaClass : AndroidJavaObject {
    readonly Type type;
    public AndroidJavaClass(string className) : base((object) null) { type = Type.GetType(className); }
    public T GetStatic<T>(string field) => (T) (object) new AndroidJavaObject(type.GetField(field).GetValue(null));
  }

  public class AndroidJavaProxy {
    public AndroidJavaProxy(string javaInterface) {}

    public virtual AndroidJavaObject Invoke(string methodName, object[] args) {
      GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
      return null;
    }
  }
}

namespace com.unity3d.player {
  /// <summary>Stand-in for the Java player class that holds the activity.</summary>
  public class UnityPlayer {
    public static readonly UnityPlayerActivity currentActivity = new UnityPlayerActivity();
  }

  public class UnityPlayerActivity {
    public void runOnUiThread(UnityEngine.AndroidJavaRunnable runnable) => runnable();
  }
}
