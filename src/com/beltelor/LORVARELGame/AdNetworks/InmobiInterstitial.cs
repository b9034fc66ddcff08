/*
 * Wraps an InMobi Android interstitial through JNI. The constructor queues the creation and
 * loading of the Java object on the UI thread. Showing and state queries then go through that
 * object. The loaded flag turns true only after the UI-thread work has stored the object, so
 * isReady and hasFailed return false until then.
 */
using System;
using com.beltelor.LORVARELLib.Android;
using UnityEngine;

namespace com.beltelor.LORVARELGame.AdNetworks {
  class InmobiInterstitial  {
    volatile AndroidJavaObject interstitial;
    public volatile bool loaded;
    public IncentivisedListener incListener;
    public InterstitialListener interstitialListener;
    string id;
    public InmobiInterstitial(string id, bool isIncentivized) {
      this.id = id;
      if (isIncentivized) incListener = new IncentivisedListener();
      interstitialListener = new InterstitialListener(id);
      AndroidActivity.runOnUI(loadInterstitial);
    }
    void loadInterstitial() {
      var obj = new AndroidJavaObject("com.inmobi.monetization.IMInterstitial", AndroidActivity.current, id);
      if (incListener != null) obj.Call("setIMIncentivisedListener", incListener);
      obj.Call("setIMInterstitialListener", interstitialListener);
      obj.Call("setRefTagParam", "tp", "unity");
      obj.Call("loadInterstitial");
      // The object is stored before loaded is set, and both fields are volatile, so a thread that
      // reads loaded as true also sees the object.
      interstitial = obj;
      loaded = true;
    }
    public void show() {
      AndroidActivity.runOnUI(() => { interstitial.Call("show"); });
    }
    public string getState() {
      // Takes the Java state's text in lower case; isReady compares it with "ready".
      return interstitial.Call<AndroidJavaObject>("getState").Call<string>("toString").ToLower();
    }
    public bool isReady() {
      return loaded && getState() == "ready";
    }
    public bool hasFailed() {
      return loaded && interstitialListener.failed;
    }
  }
}
