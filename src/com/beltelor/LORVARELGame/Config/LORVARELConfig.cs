/*
 * Turns the game's configuration into typed settings. Required keys are read with get and optional
 * ones with opt. A missing optional section becomes none, and a missing network section becomes
 * its type's default. AdNetworkEmitter turns a section's "ad-networks" list into AdNetwork values.
 * The adNet…Enabled checks let a provider ask whether a section exists and lists it.
 */
using System;
using System.Linq;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Functional;
using StartApp;

namespace com.beltelor.LORVARELGame.Config {
  /// <summary>Marks the classes of AdsEnabledWhen.</summary>
  public interface IAdsEnabledWhen {}

  /// <summary>The networks that a section's "ad-networks" names.</summary>
  public class AdNetworkEmitter {
    readonly AdNetwork[] networks;

    public AdNetworkEmitter(IConfig cfg) {
      // Names are mapped through AdNetworkNames and kept in listed order.
      networks = cfg.getStringList("ad-networks").Select(name => AdNetworkNames.map.reverse[name]).ToArray();
    }

    public bool leadboltDirectEnabled => networks.Contains(AdNetwork.LeadboltDirect);
    public bool startAppEnabled => networks.Contains(AdNetwork.StartApp);
    public bool vungleEnabled => networks.Contains(AdNetwork.Vungle);
    public bool inMobiEnabled => networks.Contains(AdNetwork.InMobi);

    /// <summary>
    /// Lists the networks by name, comma-separated.
    /// </summary>
    public override string ToString() { return string.Join(", ", networks.Select(n => n.name())); }
  }

  public class LORVARELConfig {
    public readonly IConfig underlying;
    public readonly IAdsEnabledWhen adsEnabledWhen;
    public readonly Option<InterstitialsCfg> interstitials;
    public readonly Option<IncentivizedCfg> incentivized;
    public readonly Option<BannerCfg> banner;
    public readonly LeadboltCfg leadbolt;
    public readonly StartAppCfg startApp;
    public readonly VungleCfg vungle;
    public readonly InMobiCfg inMobi;
    /// <summary>The billing public key and the no-ads SKU.</summary>
    public readonly Option<Tpl<string, string>> iap;

    public LORVARELConfig(IConfig cfg) {
      underlying = cfg;
      var when = cfg.getSubConfig("ads-enabled-when");
      // Chooses the ads policy by type; any other value throws an ArgumentException that names it.
      adsEnabledWhen = when.getString("type") switch {
        "never" => new AdsEnabledWhen.Never(),
        "if-not-purchased" => new AdsEnabledWhen.IfNotPurchased(),
        "unlicensed" => new AdsEnabledWhen.Unlicensed(when.getString("android-public-key"), when.getFloat("timeout-s")),
        var other => throw new ArgumentException("Unknown ads-enabled-when: " + other)
      };
      // Only "manual" and "midgame" are optional inside interstitials; midgame's period-s,
      // max-period-s and counter-multiplier set LORVARELAds's delay chain.
      interstitials = cfg.optSubConfig("interstitials").map(c => new InterstitialsCfg(
        c.optFloat("start-delay"), c.optFloat("quit-delay"),
        c.optSubConfig("manual").map(m => new InterstitialsCfg.Manual(m.getInt("delay"), m.getInt("cooldown"))),
        c.optSubConfig("midgame").map(m => new InterstitialsCfg.Midgame(
          m.getInt("period-s"), m.getInt("max-period-s"), m.getFloat("counter-multiplier")
        )),
        c.getInt("refresh-period"), c.getInt("global-delay"), c.getInt("global-cooldown"), new AdNetworkEmitter(c)
      ));
      incentivized = cfg.optSubConfig("incentivized").map(c => new IncentivizedCfg(new AdNetworkEmitter(c)));
      banner = cfg.optSubConfig("banner").map(c =>
        new BannerCfg(Enum.Parse<BannerCfg.Type>(c.getString("type"), true), new AdNetworkEmitter(c)));
      // Without the section, the field holds the default value of its type.
      leadbolt = cfg.optSubConfig("leadbolt").map(c => new LeadboltCfg(c.getString("app-fireworks-key"))).getOrElse(default);
      startApp = cfg.optSubConfig("startapp").map(c => new StartAppCfg(
        new StartAppCfg.Ids(c.getString("app-id"), c.getString("developer-id")), c.getBool("enable-return-ads"),
        Enum.Parse<StartAppWrapper.BannerType>(c.getString("banner-type")),
        Enum.Parse<StartAppWrapper.InterstitialMode>(c.getString("interstitial-mode"))
      )).getOrElse(default);
      vungle = cfg.optSubConfig("vungle").map(c => new VungleCfg(c.getString("app-id"))).getOrElse(default);
      inMobi = cfg.optSubConfig("inmobi").map(c => new InMobiCfg(
        c.getString("app-id"), c.optString("banner-app-id"), c.getInt("banner-refresh-interval"),
        c.getString("incentivized-app-id")
      )).getOrElse(default);
      // The pair is the billing public key, then the no-ads SKU.
      iap = cfg.optSubConfig("iap").map(c => F.t(c.getString("android-public-key"), c.getString("no-ads-sku")));
    }

    /// <summary>
    /// False when the section is absent, whatever the network. Without "interstitials", every
    /// provider's interstitial check is false.
    /// </summary>
    public bool adNetInterstitialsEnabled(Fn<AdNetworkEmitter, bool> enabled) {
      return interstitials.map(c => enabled(c.adNetworks)).getOrElse(false);
    }

    /// <summary>
    /// Without an "incentivized" section this is false for every network, so InMobi offers no
    /// rewarded ad.
    /// </summary>
    public bool adNetIncentivizedEnabled(Fn<AdNetworkEmitter, bool> enabled) {
      return incentivized.map(c => enabled(c.adNetworks)).getOrElse(false);
    }

    public bool adNetBannersEnabled(Fn<AdNetworkEmitter, bool> enabled) {
      return banner.map(c => enabled(c.adNetworks)).getOrElse(false);
    }
  }
}
