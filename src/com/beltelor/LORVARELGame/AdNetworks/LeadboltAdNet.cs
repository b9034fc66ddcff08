/*
 * Builds a Leadbolt ad provider on Android or iPhone when its interstitials or incentivized ads
 * are enabled in the config, and returns none otherwise. AppTracker events drive local variables
 * that the closures share. Cached events mark "inapp" or "video" as available. Loaded and closed
 * events set the interstitial-showing reactive value. Media-finished events and video failures
 * complete the pending incentivized future. Each show clears its availability flag, so one cached
 * module allows one show.
 */
using System;
using com.beltelor.LORVARELGame.Config;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELGame.AdNetworks {
  static class LeadboltAdNet {
    public static Option<IAdNetworkProvider> apply(LORVARELConfig config) {
      var inters = config.adNetInterstitialsEnabled(_ => _.leadboltDirectEnabled);
      var incentivized = config.adNetIncentivizedEnabled(_ => _.leadboltDirectEnabled);

      if (
        (!inters && !incentivized) ||
        (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
      ) return F.none<IAdNetworkProvider>();

      var cfg = config.leadbolt;
      new GameObject().AddComponent<AppTrackerAndroid>();
      var hasInterstitial = false;
      var hasIncentivized = false;
      // Holds the future of the incentivized show in progress. Each completion resets it to none
      // and caches the next video.
      Option<FutureImpl<bool>> incentivizedVideoWatched = F.none<FutureImpl<bool>>();
      var interstitialShowing = RxRef.a(false);

      var moduleCached = BaseAdNetworkProvider.loggerS("LeadboltDirect", "onModuleCachedEvent");
      var moduleFailed = BaseAdNetworkProvider.loggerS("LeadboltDirect", "onModuleFailedEvent");
      var mediaFinished = BaseAdNetworkProvider.loggerS("LeadboltDirect", "onMediaFinishedEvent");

      AppTrackerAndroid.onModuleCachedEvent += placement => {
        if (placement == "inapp") hasInterstitial = true;
        if (placement == "video") hasIncentivized = true;
        moduleCached(placement);
      };
      AppTrackerAndroid.onModuleClosedEvent += BaseAdNetworkProvider.loggerS("LeadboltDirect", "onModuleClosedEvent");
      AppTrackerAndroid.onModuleClosedEvent += placement => { if (placement == "inapp") interstitialShowing.value = false; };
      AppTrackerAndroid.onModuleFailedEvent += (placement, error, cached) =>
        moduleFailed(String.Format("placement={0} cached={1} error={2}", placement, cached, error));
      // A video that fails to load ends a pending incentivized show unwatched and caches the next one.
      AppTrackerAndroid.onModuleFailedEvent += (placement, error, cached) => {
        if (placement == "video") incentivizedVideoWatched.each(f => {
          f.completeSuccess(false);
          incentivizedVideoWatched = F.none<FutureImpl<bool>>();
          AppTrackerAndroid.loadModuleToCache("video");
        });
      };
      AppTrackerAndroid.onModuleLoadedEvent += BaseAdNetworkProvider.loggerS("LeadboltDirect", "onModuleLoadedEvent");
      AppTrackerAndroid.onModuleLoadedEvent += placement => { if (placement == "inapp") interstitialShowing.value = true; };
      // The placement is not checked here. viewCompleted becomes the future's result, so a video
      // closed early gives false. With no pending show the event is only logged.
      AppTrackerAndroid.onMediaFinishedEvent += viewCompleted => {
        mediaFinished(viewCompleted.ToString());
        incentivizedVideoWatched.each(f => {
          f.completeSuccess(viewCompleted);
          incentivizedVideoWatched = F.none<FutureImpl<bool>>();
          AppTrackerAndroid.loadModuleToCache("video");
        });
      };
      // The session starts before the first video is requested. No "inapp" module is cached here;
      // that happens only through refreshInterstitialFn.
      AppTrackerAndroid.startSession(cfg.appFireworksKey);
      if (incentivized) AppTrackerAndroid.loadModuleToCache("video");

      var interstitialFns = inters.opt(() =>
        new InterstitialFns(
          refreshInterstitialFn: () => AppTrackerAndroid.loadModuleToCache("inapp"),
          showInterstitialFn: () => {
            if (hasInterstitial) {
              hasInterstitial = false;
              AppTrackerAndroid.loadModule("inapp");
              return true;
            }
            else return false;
          }
        )
      );
      
      var incentivizedFns = incentivized.opt(() =>
        new IncentivizedFns(
          hasIncentivizedFn: () => hasIncentivized,
          showIncentivizedFn: () => {
            // The new future becomes the pending one. The flag is cleared before loadModule, so
            // hasIncentivizedFn reports false until the next "video" cache event.
            var f = new FutureImpl<bool>();
            incentivizedVideoWatched = F.some(f);
            hasIncentivized = false;
            AppTrackerAndroid.loadModule("video");
            return f;
          }
        )
      );
      
      // A disabled capability passes null for its function set.
      return F.some<IAdNetworkProvider>(new BaseAdNetworkProvider(
        AdNetwork.LeadboltDirect,
        interstitialShowing,
        interstitialFns: interstitialFns.orNull(), incentivizedFns: incentivizedFns.orNull()
      ));
    }
  }
}
