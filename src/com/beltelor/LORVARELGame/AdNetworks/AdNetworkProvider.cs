/*
 * Defines what each ad network provider offers: its network plus an optional banner, interstitial
 * and rewarded-ad bundle of functions. BaseAdNetworkProvider turns bundles that were not passed
 * into none. Callers then test a provider's abilities with map and each, not with null checks. The
 * StartApp listener classes hold callbacks for its SDK events.
 */
using System;
using com.beltelor.LORVARELGame.Config;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame.AdNetworks {
  public enum AdNetwork {
    AdBuddiz, AdColony, AdMob, Applifier, AppLovin, Chartboost, iAd, InMobi, RevMob, Vungle, AirPush, MoPub,
    StartApp, Supersonic, Leadbolt, LeadboltDirect, Smaato, Batch, SuperAwesome
  }

  /// <summary>
  /// LORVARELAds uses these three options to pick a provider for each kind of ad.
  /// </summary>
  public interface IAdNetworkProvider {
    AdNetwork network { get; }
    Option<BannerFns> banner { get; }
    Option<InterstitialFns> interstitial { get; }
    Option<IncentivizedFns> incentivized { get; }
  }

  public class BannerFns {
    /// <summary>
    /// LORVARELAds treats true as a banner shown and tries no further provider.
    /// </summary>
    public readonly Fn<BannerCfg.Type, bool> show;
    public readonly Action hide;

    public BannerFns(Fn<BannerCfg.Type, bool> showBannerFn, Action hideBannerFn) {
      show = showBannerFn;
      hide = hideBannerFn;
    }
  }

  public class InterstitialFns {
    /// <summary>
    /// Called at start-up and after each midgame attempt, so a provider can load its next ad.
    /// </summary>
    public readonly Action refresh;
    /// <summary>True when an interstitial was shown.</summary>
    public readonly Fn<bool> show;

    public InterstitialFns(Action refreshInterstitialFn, Fn<bool> showInterstitialFn) {
      refresh = refreshInterstitialFn;
      show = showInterstitialFn;
    }
  }

  public class IncentivizedFns {
    /// <summary>
    /// Polled every frame by LORVARELAds to publish whether a rewarded ad is ready.
    /// </summary>
    public readonly Fn<bool> has;
    /// <summary>Completes with whether the ad was watched.</summary>
    public readonly Fn<Future<bool>> show;

    public IncentivizedFns(Fn<bool> hasIncentivizedFn, Fn<Future<bool>> showIncentivizedFn) {
      has = hasIncentivizedFn;
      show = showIncentivizedFn;
    }
  }

  public class BaseAdNetworkProvider : IAdNetworkProvider {
    public AdNetwork network { get; }
    /// <summary>
    /// Null when the constructor is not given them.
    /// </summary>
    public readonly IRxVal<bool> imageInterstitialShowing, videoInterstitialShowing;
    public Option<BannerFns> banner { get; }
    public Option<InterstitialFns> interstitial { get; }
    public Option<IncentivizedFns> incentivized { get; }

    public BaseAdNetworkProvider(
      AdNetwork network,
      IRxVal<bool> imageInterstitialShowing = null, IRxVal<bool> videoInterstitialShowing = null,
      BannerFns bannerFns = null, InterstitialFns interstitialFns = null, IncentivizedFns incentivizedFns = null
    ) {
      this.network = network;
      this.imageInterstitialShowing = imageInterstitialShowing;
      this.videoInterstitialShowing = videoInterstitialShowing;
      // A null bundle becomes none, so a provider lacking a kind of ad is skipped for it.
      banner = F.opt(bannerFns);
      interstitial = F.opt(interstitialFns);
      incentivized = F.opt(incentivizedFns);
    }

    /// <summary>
    /// Returns a logger for one network and event; ("InMobi", "click") logs "InMobi click: " plus
    /// the message.
    /// </summary>
    public static Action<string> loggerS(string network, string evt) {
      return message => Log.info($"{network} {evt}: {message}");
    }
  }

  /// <summary>
  /// StartApp's ad-load outcome callbacks.
  /// </summary>
  public class StartAppAdEventListener {
    public readonly Action onSuccess, onError;

    public StartAppAdEventListener(Action onSuccess, Action onError) {
      this.onSuccess = onSuccess;
      this.onError = onError;
    }
  }

  /// <summary>
  /// StartApp's display callbacks: shown, hidden, or not displayed at all.
  /// </summary>
  public class StartAppAdDisplayListener {
    public readonly Action onAdShow, onAdHide, onAdNotDisplayed;

    public StartAppAdDisplayListener(Action onAdShow, Action onAdHide, Action onAdNotDisplayed) {
      this.onAdShow = onAdShow;
      this.onAdHide = onAdHide;
      this.onAdNotDisplayed = onAdNotDisplayed;
    }
  }
}
