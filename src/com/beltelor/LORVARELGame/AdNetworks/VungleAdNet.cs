/*
 * Builds a Vungle ad provider from the game config, or returns None when neither incentivized nor
 * interstitial Vungle ads are enabled. One reactive flag tracks whether a video is on screen: each
 * show and the SDK start event set it, and the viewed event clears it. An incentivized show stores
 * its result future in a captured variable, and the viewed event completes and then clears it.
 * Showing again before that event replaces the stored future, so the earlier one stays incomplete.
 */
using System;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using com.beltelor.LORVARELGame.Config;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame.AdNetworks {
  class VungleAdNet : BaseAdNetworkProvider {
    public VungleAdNet(AdNetwork network,
        IRxVal<bool> imageInterstitialShowing = null, IRxVal<bool> videoInterstitialShowing = null,
        BannerFns bannerFns = null, InterstitialFns interstitialFns = null, IncentivizedFns incentivizedFns = null
    ) : base(network, imageInterstitialShowing, videoInterstitialShowing, bannerFns, interstitialFns, incentivizedFns) { }

    public static Option<IAdNetworkProvider> apply(LORVARELConfig config) {
      var incEnabled = config.adNetIncentivizedEnabled(_ => _.vungleEnabled);
      var interEnabled = config.adNetInterstitialsEnabled(_ => _.vungleEnabled);

      if (!incEnabled && !interEnabled) return Option<IAdNetworkProvider>.None;

      var videoInterstitialPlaying = RxRef.a(false);
      Option<FutureImpl<bool>> videoWatched = Option<FutureImpl<bool>>.None;

      // The SDK is initialised before the event handlers are attached and before any show function
      // can run.
      Vungle.init(config.vungle.appId, config.vungle.appId);
            
      // Both loggers ignore their prefix and message, so the log calls below produce no output.
      Fn<string, Action<string>> log = prefix =>
        msg => { };
      Fn<string, Action> log0 = prefix =>
        () => { };

      Vungle.onAdStartedEvent += () => {
        videoInterstitialPlaying.value = true;
        log0("onAdStartedEvent");
      };
      Vungle.onAdEndedEvent += log0("onAdEndedEvent");
      // Only this event resolves a pending reward, with true only when most (80%) of the ad was
      // watched; an incentivized ad that never fires it leaves its future incomplete.
      Vungle.onAdViewedEvent += (timeWatched, totalDuration) => {
        log("onAdViewedEvent")(string.Format(
          "[watched:{0}] [total duration:{1}]", timeWatched, totalDuration
        ));
        videoInterstitialPlaying.value = false;
        // With totalDuration 30, a timeWatched of 24 passes (24 >= 24) and grants the reward,
        // while 23 completes the future with false.
        videoWatched.each(f => f.completeSuccess(timeWatched >= totalDuration * 0.8));
        videoWatched = Option<FutureImpl<bool>>.None;
      };

      var interstitialFns = interEnabled.opt(() => new InterstitialFns(
        refreshInterstitialFn: () => {},
        showInterstitialFn: () => {
          // When no ad is ready this returns false and leaves the flag alone; otherwise it sets
          // the flag before playAd(false, ...) starts the ad.
          if (Vungle.isAdvertAvailable()) {
            videoInterstitialPlaying.value = true;
            Vungle.playAd(false, string.Empty);
            return true;
          }
          else return false;
        }
      ));
      var incentivizedFns = incEnabled.opt(() => new IncentivizedFns(
        hasIncentivizedFn: Vungle.isAdvertAvailable,
        showIncentivizedFn: () => {
          var f = new FutureImpl<bool>();
          videoInterstitialPlaying.value = true;
          videoWatched = F.some(f);
          Vungle.playAd(true, string.Empty);
          return f;
        }
      ));

      // A disabled kind reaches the base class as null, and no banner functions are passed at all.
      return F.some(
        new VungleAdNet(
          AdNetwork.Vungle, 
          interstitialFns: interstitialFns.orNull(),
          videoInterstitialShowing: videoInterstitialPlaying,
          incentivizedFns: incentivizedFns.orNull()
        ) as IAdNetworkProvider
      );
    }
  }
}
