using System;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Android {
  public static class AndroidActivity {
    public static readonly AndroidJavaObject current =
      new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");

    public static void runOnUI(Action action) {
      current.Call("runOnUiThread", new AndroidJavaRunnable(action));
    }
  }
}
