/*
 * Builds a StartApp provider for Android when banners or interstitials are enabled, and returns
 * none otherwise. Both function sets share one wrapper made from the configured ids. The last
 * banner type shown is remembered so that hiding removes a banner at that position. The load
 * listener sets a shared flag and showing consumes it, so each successful refresh allows one show.
 */
using System;
using com.beltelor.LORVARELGame.Config;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELGame.AdNetworks {
  class StartAppAdNet : BaseAdNetworkProvider {
    StartAppAdNet(
      AdNetwork network,
      IRxVal<bool> imageInterstitialShowing = null, IRxVal<bool> videoInterstitialShowing = null,
      BannerFns bannerFns = null, InterstitialFns interstitialFns = null, IncentivizedFns incentivizedFns = null
    ) : base(network, imageInterstitialShowing, videoInterstitialShowing, bannerFns, interstitialFns, incentivizedFns) {
    }

    public static Option<IAdNetworkProvider> apply(LORVARELConfig config) {
      var banners = config.adNetBannersEnabled(_ => _.startAppEnabled);
      var inters = config.adNetInterstitialsEnabled(_ => _.startAppEnabled);
      if ((!banners && !inters) || Application.platform != RuntimePlatform.Android) return F.none<IAdNetworkProvider>();

      var cfg = config.startApp;
      var ads = new StartApp.StartAppWrapper(
        appId: cfg.ids.appId,
        developerId: cfg.ids.developerId,
        returnAds: cfg.enableReturnAds
      );

      // Stays none until the first banner show, so hiding before any show does nothing.
      Option<BannerCfg.Type> lastType = F.none<BannerCfg.Type>();
      var bannerFns = banners.opt(() =>
        new BannerFns(
          showBannerFn: type => {
            lastType = F.some(type);
            ads.addBanner(position: cfg.bannerType, adPosition: convert(type));
            return true;
          },
          hideBannerFn: () => {
            lastType.each(t => { ads.removeBanner(convert(t)); });
          }
        )
      );
            
      var hasInterstitial = false;
      // A load error leaves hasInterstitial unchanged, so show keeps returning false until a later
      // refresh succeeds.
      var interstitialLoadListener = new StartAppAdEventListener(
        onSuccess: () => { hasInterstitial = true; },
        onError: () => {}
      );
      var interstitialShowListener = new StartAppAdDisplayListener(
        onAdShow: () => {},
        onAdHide: () => {},
        onAdNotDisplayed: () => {}
      );
      var interstitialFns = inters.opt(() =>
        new InterstitialFns(
          refreshInterstitialFn: () => {
            ads.loadAd(cfg.interstitialMode, interstitialLoadListener);
          },
          showInterstitialFn: () => {
            if (hasInterstitial) {
              hasInterstitial = false;
              ads.showAd(interstitialShowListener);
              return true;
            }
            else return false;
          }
        )
      );
      
      return F.some<IAdNetworkProvider>(new StartAppAdNet(
        AdNetwork.StartApp,
        bannerFns: bannerFns.orNull(), interstitialFns: interstitialFns.orNull()
      ));
    }
    
    /// <summary>
    /// Maps Top and Bottom to the wrapper's positions; any other value throws ArgumentException.
    /// </summary>
    static StartApp.StartAppWrapper.BannerPosition convert(BannerCfg.Type type) {
      switch (type) {
        case BannerCfg.Type.Top:
          return StartApp.StartAppWrapper.BannerPosition.TOP;
        case BannerCfg.Type.Bottom:
          return StartApp.StartAppWrapper.BannerPosition.BOTTOM;
        default:
          throw new ArgumentException("Unknown banner type: " + type);
      }
    }
  }
}
