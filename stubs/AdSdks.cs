// Stand-ins for the ad SDKs (Vungle, StartApp, Leadbolt's AppTracker, InMobi's IMInterstitial): ads
// load at once and are shown through to the end unless the host sets otherwise; each show is logged.
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELGame.AdNetworks;
using UnityEngine;

public static class Vungle {
  public static event Action onAdStartedEvent, onAdEndedEvent;
  public static event Action<double, double> onAdViewedEvent;
  static bool initialized;
  /// <summary>Host-set: the seconds watched of the 30 s video before it is closed.</summary>
  public static double watched = 30;

  public static void init(string androidAppId, string iosAppId) => initialized = true;
  public static bool isAdvertAvailable() => initialized;

  public static void playAd(bool incentivized, string user) {
    Debug.Log(incentivized ? "Vungle: rewarded video shown" : "Vungle: video shown");
    onAdStartedEvent?.Invoke();
    onAdViewedEvent?.Invoke(watched, 30);
    onAdEndedEvent?.Invoke();
  }
}

public class AppTrackerAndroid : MonoBehaviour {
  public static event Action<string> onModuleCachedEvent, onModuleClosedEvent, onModuleLoadedEvent;
  public static event Action<string, string, bool> onModuleFailedEvent;
  public static event Action<bool> onMediaFinishedEvent;
  /// <summary>Host-set: the video module fails to load.</summary>
  public static bool videoFails;

  public static void startSession(string appKey) {}
  public static void loadModuleToCache(string placement) => onModuleCachedEvent?.Invoke(placement);

  public static void loadModule(string placement) {
    if (placement == "video" && videoFails) {
      onModuleFailedEvent?.Invoke(placement, "no fill", false);
      return;
    }
    Debug.Log("Leadbolt: " + placement + " shown");
    onModuleLoadedEvent?.Invoke(placement);
    if (placement == "video") onMediaFinishedEvent?.Invoke(true);
    onModuleClosedEvent?.Invoke(placement);
  }
}

namespace StartApp {
  public class StartAppWrapper {
    public enum BannerType { AUTOMATIC, STANDARD }
    public enum InterstitialMode { AUTOMATIC, FULLPAGE }
    public enum BannerPosition { TOP, BOTTOM }

    /// <summary>The banners on screen.</summary>
    public static readonly HashSet<BannerPosition> banners = new HashSet<BannerPosition>();

    public StartAppWrapper(string appId, string developerId, bool returnAds) {}

    public void addBanner(BannerType position, BannerPosition adPosition) => banners.Add(adPosition);
    public void removeBanner(BannerPosition position) => banners.Remove(position);
    public void loadAd(InterstitialMode mode, StartAppAdEventListener listener) => listener.onSuccess();

    public void showAd(StartAppAdDisplayListener listener) {
      Debug.Log("StartApp: interstitial shown");
      listener.onAdShow();
      listener.onAdHide();
    }
  }
}

namespace com.inmobi.monetization {
  /// <summary>The Java class, reached through AndroidJavaObject. Host-set noFill makes loads fail.</summary>
  public class IMInterstitial {
    public static bool noFill;
    AndroidJavaProxy listener, incentivisedListener;
    string state = "INIT";

    public IMInterstitial(AndroidJavaObject activity, string appId) {}

    public void setIMInterstitialListener(AndroidJavaProxy l) => listener = l;
    public void setIMIncentivisedListener(AndroidJavaProxy l) => incentivisedListener = l;
    public void setRefTagParam(string key, string value) {}
    public string getState() => state;

    public void loadInterstitial() {
      if (noFill) listener.Invoke("onInterstitialFailed", new object[] { null, null });
      else {
        state = "READY";
        listener.Invoke("onInterstitialLoaded", new object[] { null });
      }
    }

    public void show() {
      Debug.Log("InMobi: interstitial shown");
      incentivisedListener?.Invoke("onIncentCompleted", new object[] { null, null });
      state = "INIT";
      listener.Invoke("onDismissInterstitialScreen", new object[] { null });
    }
  }
}
