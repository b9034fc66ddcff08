/*
 * Defines immutable settings records for each ad network, for interstitial, incentivized and
 * banner ads, for external links, and for the conditions under which ads are enabled. The structs
 * keep their constructor arguments in readonly fields and do no checking, so a default-constructed
 * one holds null strings, zero numbers and default Options. IAPData is the only type here that
 * acts on construction. It starts the billing library and subscribes to the no-ads purchase state
 * so that a purchase calls suicide on the game's ads. It then exposes a one-shot start-up check
 * and a live purchase flag.
 */
using System.Net.Mime;
using Assets.Vendor.LORVARELGame;
using com.beltelor.LORVARELGame.AdNetworks;
using StartApp;
using UnityEngine;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELGame.Config;
using com.beltelor.LORVARELGame.Extensions;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Concurrent;
using Assets.Vendor.LORVARELGame.TLPIAB;

namespace com.beltelor.LORVARELGame.Config {
  /// <summary>
  /// childDirected is an Option, so an unset value stays distinct from an explicit false.
  /// </summary>
  public struct AdmobCfg {
    public readonly string publisherId, interstitialId, bannerId;
    public readonly Option<bool> childDirected;

    public AdmobCfg(
      string publisherId, string interstitialId, string bannerId,
      Option<bool> childDirected
    ) {
      this.publisherId = publisherId;
      this.interstitialId = interstitialId;
      this.bannerId = bannerId;
      this.childDirected = childDirected;
    }

    public override string ToString() {
      return string.Format(
        "publisherId: {0}, interstitialId: {1}, bannerId: {2}, childDirected: {3}",
        publisherId, interstitialId, bannerId, childDirected
      );
    }
  }

  public struct AdBuddizCfg {
    public readonly string publisherKey;

    public AdBuddizCfg(string publisherKey) {
      this.publisherKey = publisherKey;
    }

    public override string ToString() { return $"AdBuddiz[publisherKey: {publisherKey}]"; }
  }

  public struct ApplifierCfg {
    public readonly string gameId, zoneId, incZoneId, incRewardKey;

    public ApplifierCfg(string gameId, string zoneId, string incZoneId, string incRewardKey) {
      this.incRewardKey = incRewardKey;
      this.incZoneId = incZoneId;
      this.zoneId = zoneId;
      this.gameId = gameId;
    }

    public override string ToString() {
      return $"Applifier[gameId: {gameId}, zoneId: {zoneId}, incZoneId: {incZoneId}, incRewardKey: {incRewardKey}]";
    }
  }
  
  /// <summary>
  /// This struct does not override ToString, so formatting it gives only its type name and not
  /// sdkKey, unlike the other configs.
  /// </summary>
  public struct AppLovinCfg {
    public readonly string sdkKey;

    public AppLovinCfg(string sdkKey) {
      this.sdkKey = sdkKey;
    }
  }

  public struct ChartboostCfg {
    public readonly string appId, appSignature;

    public ChartboostCfg(string appId, string appSignature) {
      this.appId = appId;
      this.appSignature = appSignature;
    }

    public override string ToString() {
      return $"Chartboost[appId: {appId}, appSignature: {appSignature}]";
    }
  }

  public struct RevMobCfg {
    public readonly string appId;
    public readonly Rect topBannerRect, bottomBannerRect;

    public RevMobCfg(string appId, Rect topBannerRect, Rect bottomBannerRect) {
      this.appId = appId;
      this.topBannerRect = topBannerRect;
      this.bottomBannerRect = bottomBannerRect;
    }

    public override string ToString() {
      return $"RevMob[appId: {appId}, topBannerRect: {topBannerRect}, bottomBannerRect: {bottomBannerRect}]";
    }
  }

  public struct VungleCfg {
    public readonly string appId;

    public VungleCfg(string appId) {
      this.appId = appId;
    }

    public override string ToString() {
      return $"Vungle[appId: {appId}]";
    }
  }

  public struct AdColonyCfg {
    public readonly string appId, zoneId;

    public AdColonyCfg(string appId, string zoneId) {
      this.appId = appId;
      this.zoneId = zoneId;
    }

    public override string ToString() {
      return $"AdColony[appId: {appId}, zoneId: {zoneId}]";
    }
  }

  public struct InMobiCfg {
    public readonly string appId;
    /// <summary>
    /// Only the banner app id is optional. The other two ids are plain strings that are still null
    /// in a default-constructed struct.
    /// </summary>
    public readonly Option<string> bannerAppId;
    public readonly int bannerRefreshInterval;
    public readonly string incentivizedAppId;

    public InMobiCfg(
      string appId, Option<string> bannerAppId,
      int bannerRefreshInterval, string incentivizedAppId
    ) {
      this.appId = appId;
      this.bannerAppId = bannerAppId;
      this.bannerRefreshInterval = bannerRefreshInterval;
      this.incentivizedAppId = incentivizedAppId;
    }

    public override string ToString() {
      return string.Format(
        "appId: {0}, bannerAppId: {1}, bannerRefreshInterval: {2}, incentivizedAppId: {3}",
        appId, bannerAppId, bannerRefreshInterval, incentivizedAppId
      );
    }
  }

  /// <summary>
  /// The tablet ids are stored next to the regular ones, and this struct does not choose between
  /// them.
  /// </summary>
  public struct MoPubCfg {
    public readonly string bannerAdId, tabletBannerAdId;
    public readonly string interstitialAdId, tabletInterstitialAdId;

    public MoPubCfg(
      string bannerAdId, string tabletBannerAdId,
      string interstitialAdId, string tabletInterstitialAdId
    ) {
      this.bannerAdId = bannerAdId;
      this.tabletBannerAdId = tabletBannerAdId;
      this.interstitialAdId = interstitialAdId;
      this.tabletInterstitialAdId = tabletInterstitialAdId;
    }

    public override string ToString() {
      return $"MoPub[bannerAdId: {bannerAdId}, tabletBannerAdId: {tabletBannerAdId}, interstitialAdId: {interstitialAdId}, tabletInterstitialAdId: {tabletInterstitialAdId}]";
    }
  }

  public struct StartAppCfg {
    /// <summary>
    /// Ids is a class, so copies of this struct share one Ids instance, and it is null in a
    /// default-constructed struct.
    /// </summary>
    public readonly Ids ids;
    public readonly bool enableReturnAds;
    public readonly StartAppWrapper.BannerType bannerType;
    public readonly StartAppWrapper.InterstitialMode interstitialMode;

    public StartAppCfg(
      Ids ids, bool enableReturnAds,
      StartAppWrapper.BannerType bannerType,
      StartAppWrapper.InterstitialMode interstitialMode
    ) {
      this.ids = ids;
      this.enableReturnAds = enableReturnAds;
      this.bannerType = bannerType;
      this.interstitialMode = interstitialMode;
    }

    public override string ToString() {
      return string.Format(
        "StartApp[{0}, enableReturnAds: {1}, bannerType: {2}, interstitialMode: {3}]",
        ids, enableReturnAds, bannerType, interstitialMode
      );
    }

    public class Ids {
      public readonly string appId, developerId;
      public Ids(string appId, string developerId) {
        this.appId = appId;
        this.developerId = developerId;
      }

      public override string ToString() {
        return $"StartApp.Ids[appId: {appId}, developerId: {developerId}]";
      }
    }
  }

  public struct LeadboltCfg {
    public readonly string appFireworksKey;

    public LeadboltCfg(string appFireworksKey) {
      this.appFireworksKey = appFireworksKey;
    }

    public override string ToString() { return $"Leadbolt[appFireworksKey: {appFireworksKey}]"; }
  }

  /// <summary>
  /// Each optional part (start delay, quit delay, manual and midgame settings) can be absent on its
  /// own. refreshPeriod, globalDelay and globalCooldown are always present and are 0 in a
  /// default-constructed struct.
  /// </summary>
  public struct InterstitialsCfg {
    public readonly Option<float> startDelay;
    public readonly Option<float> quitDelay;
    public readonly Option<Manual> manual;
    public readonly Option<Midgame> midgame;
    public readonly int refreshPeriod, globalDelay, globalCooldown;
    public readonly AdNetworkEmitter adNetworks;

    public InterstitialsCfg(
      Option<float> startDelay, Option<float> quitDelay, Option<Manual> manual,
      Option<Midgame> midgame, int refreshPeriod, int globalDelay, int globalCooldown,
      AdNetworkEmitter adNetworks
    ) {
      this.startDelay = startDelay;
      this.quitDelay = quitDelay;
      this.manual = manual;
      this.midgame = midgame;
      this.refreshPeriod = refreshPeriod;
      this.globalDelay = globalDelay;
      this.globalCooldown = globalCooldown;
      this.adNetworks = adNetworks;
    }

    public override string ToString() {
      return string.Format(
        "Interstitials[startDelay: {0}, quitDelay: {1}, manual: {2}, midgame: {3}, refreshPeriod: {4}, globalDelay: {5}, globalCooldown: {6}, adNetworks: {7}]",
        startDelay, quitDelay, manual, midgame, refreshPeriod,
        globalDelay, globalCooldown, adNetworks
      );
    }

    /// <summary>
    /// Values are stored unchecked: nothing here requires periodS to be at most maxPeriodS or
    /// counterMultiplier to be positive.
    /// </summary>
    public struct Midgame {
      public readonly int periodS, maxPeriodS;
      public readonly float counterMultiplier;

      public Midgame(int periodS, int maxPeriodS, float counterMultiplier) {
        this.periodS = periodS;
        this.maxPeriodS = maxPeriodS;
        this.counterMultiplier = counterMultiplier;
      }

      public override string ToString() {
        return $"Midgame[periodS: {periodS}, maxPeriodS: {maxPeriodS}, counterMultiplier: {counterMultiplier}]";
      }
    }

    public struct Manual {
      public readonly int delay, cooldown;

      public Manual(int delay, int cooldown) {
        this.delay = delay;
        this.cooldown = cooldown;
      }

      public override string ToString() { return $"Manual[delay: {delay}, cooldown: {cooldown}]"; }
    }
  }

  public struct IncentivizedCfg {
    public readonly AdNetworkEmitter adNetworks;

    public IncentivizedCfg(AdNetworkEmitter adNetworks) {
      this.adNetworks = adNetworks;
    }

    public override string ToString() { return $"Incentivized[adNetworks: {adNetworks}]"; }
  }

  public struct SuperAwesomeCfg {
    public readonly string bannerId, interstitialId;
    public readonly int bannerRefresh;

    public SuperAwesomeCfg(string bannerId, string interstitialId, int bannerRefresh) {
      this.bannerId = bannerId;
      this.interstitialId = interstitialId;
      this.bannerRefresh = bannerRefresh;
    }

    public override string ToString() {
      return $"SuperAwesomeCfg[bannerId: {bannerId}, interstitialId: {interstitialId}, bannerRefresh: {bannerRefresh}]";
    }
  }

  /// <summary>
  /// Inside this struct the name Type refers to the nested Top/Bottom enum below.
  /// </summary>
  public struct BannerCfg {
    public readonly Type type;
    public readonly AdNetworkEmitter adNetworks;

    public BannerCfg(Type type, AdNetworkEmitter adNetworks) {
      this.type = type;
      this.adNetworks = adNetworks;
    }

    public override string ToString() {
      return string.Format("Banner[type: {0}, adNetworks: {1}]", type, adNetworks);
    }

    public enum Type {
      Top, Bottom
    }
  }

  /// <summary>
  /// Each named link reads a fixed key through the indexer; for example, googlePlus reads "g+" and
  /// moreGames reads "more-games".
  /// </summary>
  public struct LinksCfg {
    readonly IConfig links;

    public LinksCfg(IConfig links) {
      this.links = links;
    }

    public Option<string> googlePlus => this["g+"];
    public Option<string> twitter => this["twitter"];
    public Option<string> facebook => this["facebook"];
    public Option<string> moreGames => this["more-games"];
    public Option<string> rate => this["rate"];

    /// <summary>
    /// Any other key can be read the same way, and the result comes directly from optString on the
    /// wrapped config.
    /// </summary>
    public Option<string> this[string key] => links.optString(key);

    public override string ToString() { return $"Links({links})"; }
  }

  /// <summary>
  /// Groups the IAdsEnabledWhen variants. Only Unlicensed carries data (a public key and a
  /// timeout); Never and IfNotPurchased are distinguished by type alone.
  /// </summary>
  public static class AdsEnabledWhen {
    public class Unlicensed : IAdsEnabledWhen {
      public readonly string androidPublicKey;
      public readonly float timeoutS;

      public Unlicensed(string androidPublicKey, float timeoutS) {
        this.androidPublicKey = androidPublicKey;
        this.timeoutS = timeoutS;
      }

      public override string ToString() {
        return $"Unlicensed[androidPublicKey: {androidPublicKey}, timeoutS: {timeoutS}]";
      }
    }

    public class Never : IAdsEnabledWhen {
      public Never() { }

      public override string ToString() { return "Never"; }
    }

    public class IfNotPurchased : IAdsEnabledWhen {
      public IfNotPurchased() {
      }

      public override string ToString() => "IfNotPurchased";
    }
  }
  
  /// <summary>
  /// Work starts as soon as an instance is constructed, so creating one has side effects on the
  /// billing library and on the game's ads.
  /// </summary>
  public class IAPData {
    public readonly string noAdsSku;
    public readonly Future<bool> noAdsPurchasedOnStart;
    public readonly IRxVal<bool> noAdsPurchased;

    public IAPData(string publicKey, string noAdsSku) {
      this.noAdsSku = noAdsSku;

      // init runs first, ahead of every other TLPIAB call in this constructor.
      TLPIAB.init(publicKey, null);
      // Each time the state reports true, a callback is registered with onSuccess on the game's
      // ads future, and that callback calls suicide on the ads.
      TLPIAB.purchaseState(noAdsSku).subscribe(purchased => {
        if (purchased) LORVARELGame.instance.ads.onSuccess(ads => ads.suicide());
      });

      // When billing is unsupported the result is false at once; otherwise it comes from the SKU
      // query in checkNoAdsPurchased.
      noAdsPurchasedOnStart =
        TLPIAB.billingSupported.flatMap(supported =>
          supported ? checkNoAdsPurchased() : Future.successful(false));
      // This is the live flag that follows later purchases, whereas noAdsPurchasedOnStart answers
      // once.
      noAdsPurchased = 
        TLPIAB.purchaseState(noAdsSku);
    }

    /// <summary>
    /// The returned future is never failed: a failed SKU query completes it with false, and a
    /// successful one completes it with the item's isPurchased value.
    /// </summary>
    Future<bool> checkNoAdsPurchased() {
      return Future.a<bool>(p => 
        TLPIAB.querySKU(noAdsSku).onComplete(t =>
          t.voidFold(
            v => p.completeSuccess(v.isPurchased),
            e => p.completeSuccess(false)
          ))
      );
    }

    public override string ToString() {
      return $"AndroidIAPData[noAdsSku: {noAdsSku}, noAdsPurchasedOnStart: {noAdsPurchasedOnStart}, noAdsPurchased: {noAdsPurchased}]";
    }
  }}
