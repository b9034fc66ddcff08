/*
 * Provides handler methods for ad-network callbacks, each taking one string argument. Every
 * handler ignores that argument and does nothing.
 */
using UnityEngine;

namespace Assets.Vendor.LORVARELGame.AdNetworks {
  class AirPushCallbacks : MonoBehaviour {
    /// <summary>
    /// No code here assigns this, so it keeps its default of false.
    /// </summary>
    public bool interstitialLoaded { get; private set; }

    void noAdAvailableListener(string arg) { }

    void onAdCached(string arg) { }

    void onAdError(string arg) { }

    void onSDKIntegrationError(string arg) { }

    void onSmartWallAdClosed(string arg) { }

    void onSmartWallAdShowing(string arg) { }

    void onAdClickListener(string arg) { }

    void onAdExpandedListner(string arg) { }

    void onAdLoadedListener(string arg) { }

    void onAdLoadingListener(string arg) { }

    void onCloseListener(string arg) { }

    void onErrorListener(string arg) { }
  }
}
