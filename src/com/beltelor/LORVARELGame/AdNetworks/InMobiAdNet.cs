/*
 * Builds the InMobi provider, which runs only on Android. Two proxies hear the Java SDK: one flags
 * a failed interstitial, the other completes the reward that is waiting. apply makes bundles only
 * for the ad kinds the config enables. The interstitial is made on refresh and dropped once shown.
 * The rewarded video exists from the start and is replaced right after each show.
 */
using com.beltelor.LORVARELGame.Config;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace com.beltelor.LORVARELGame.AdNetworks {
  /// <summary>Hears InMobi's IMInterstitialListener: failed once the SDK reports a failure.</summary>
  class InterstitialListener : AndroidJavaProxy {
    readonly string id;
    /// <summary>
    /// volatile makes a write from the SDK's callback thread visible to other threads.
    /// </summary>
    public volatile bool failed;

    public InterstitialListener(string id) : base("com.inmobi.monetization.IMInterstitialListener") { this.id = id; }

    /// <summary>
    /// The method name matches the Java interface's method, which is how the proxy's callback
    /// reaches it.
    /// </summary>
    void onInterstitialFailed(AndroidJavaObject ad, AndroidJavaObject error) {
      Log.warn($"InMobi {id} failed: {error}");
      failed = true;
    }
  }

  /// <summary>Hears IMIncentivisedListener: completes the reward in flight when it is earned.</summary>
  class IncentivisedListener : AndroidJavaProxy {
    public Option<FutureImpl<bool>> reward = F.none<FutureImpl<bool>>();

    public IncentivisedListener() : base("com.inmobi.monetization.IMIncentivisedListener") {}

    void onIncentCompleted(AndroidJavaObject ad, AndroidJavaObject rewards) {
      // Completes the waiting future with true and then clears it, so a second completion for the
      // same show does nothing.
      reward.each(f => f.completeSuccess(true));
      reward = F.none<FutureImpl<bool>>();
    }
  }

  static class InMobiAdNet {
    /// <summary>Android only; an ad that was shown or failed is replaced by a new one.</summary>
    public static Option<IAdNetworkProvider> apply(LORVARELConfig config) {
      var inters = config.adNetInterstitialsEnabled(_ => _.inMobiEnabled);
      var incentivized = config.adNetIncentivizedEnabled(_ => _.inMobiEnabled);
      // Gives none when neither kind is enabled or when the game is not running on Android.
      if ((!inters && !incentivized) || Application.platform != RuntimePlatform.Android) return F.none<IAdNetworkProvider>();

      var cfg = config.inMobi;
      InmobiInterstitial interstitial = null;
      // The rewarded video is made up front so it can load before it is first needed.
      var video = incentivized ? new InmobiInterstitial(cfg.incentivizedAppId, true) : null;

      var interstitialFns = inters.opt(() => new InterstitialFns(
        refreshInterstitialFn: () => {
          // Keeps a live interstitial and replaces only a missing or failed one.
          if (interstitial == null || interstitial.hasFailed()) interstitial = new InmobiInterstitial(cfg.appId, false);
        },
        showInterstitialFn: () => {
          if (interstitial == null || !interstitial.isReady()) return false;
          interstitial.show();
          // Dropping the shown ad makes the next refresh load a new one.
          interstitial = null;
          return true;
        }
      ));
      var incentivizedFns = incentivized.opt(() => new IncentivizedFns(
        hasIncentivizedFn: () => video.isReady(),
        showIncentivizedFn: () => {
          var f = new FutureImpl<bool>();
          // The future is attached before show, so the completion callback can reach it; it
          // completes only when the reward is earned.
          video.incListener.reward = F.some(f);
          video.show();
          // Replaced at once, so the next has check looks at a fresh ad.
          video = new InmobiInterstitial(cfg.incentivizedAppId, true);
          return f;
        }
      ));

      return F.some<IAdNetworkProvider>(new BaseAdNetworkProvider(
        AdNetwork.InMobi, interstitialFns: interstitialFns.orNull(), incentivizedFns: incentivizedFns.orNull()
      ));
    }
  }
}
