using UnityEngine;

namespace com.beltelor.LORVARELLib.Logger {
  public static class Log {
    public static void info(object message) { Debug.Log(message); }
    public static void warn(object message) { Debug.LogWarning(message); }
    public static void error(object message) { Debug.LogError(message); }
  }
}
