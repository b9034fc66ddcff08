/*
 * Tests of the ad layer, each starting the game with Game.start and then checking what the ad
 * providers and screens do. They cover which providers the config makes on each platform, when
 * midgame interstitials appear, what rewarded videos report, InMobi readiness, the no-ads purchase
 * and unsupported billing. Outcomes are steered through static switches such as
 * Application.platform, IMInterstitial.noFill, AppTrackerAndroid.videoFails, Vungle.watched and
 * TLPIAB. Game.start resets these switches, so a test that changes one leaves it to the next start
 * or restores it itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Vendor.LORVARELGame.TLPIAB;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Config;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Functional;
using com.inmobi.monetization;
using StartApp;
using UnityEngine;
using Xunit;

public class AdsTests {
  /// <summary>
  /// With no JSON, the config file behind the file URL Scenes.configUrl is read from its local
  /// path.
  /// </summary>
  static LORVARELConfig config(string json = null) =>
    new LORVARELConfig(new JsonConfig(json ?? File.ReadAllText(new Uri(Scenes.configUrl).LocalPath)));

  /// <summary>
  /// Leadbolt, StartApp, Vungle and InMobi, in that order; the expected arrays and indexes below
  /// follow this order.
  /// </summary>
  static Fn<LORVARELConfig, Option<IAdNetworkProvider>>[] providers = {
    LeadboltAdNet.apply, StartAppAdNet.apply, VungleAdNet.apply, InMobiAdNet.apply
  };

  [Fact]
  public void providersAreMadeOnlyWhenTheConfigEnablesThemOnTheirPlatforms() {
    Game.start();
    Assert.All(providers, apply => Assert.True(apply(config()).isDefined));
    Application.platform = RuntimePlatform.IPhonePlayer;
    // With the config file, all four providers are expected on Android, but on iPhone only
    // Leadbolt and Vungle.
    Assert.Equal(new[] { true, false, true, false }, Array.ConvertAll(providers, apply => apply(config()).isDefined));
    // Android is restored first, so that only the "never" rule can account for the missing
    // providers.
    Application.platform = RuntimePlatform.Android;
    var none = config("{\"ads-enabled-when\": {\"type\": \"never\"}, \"banner\": {\"type\": \"top\", \"ad-networks\": [\"vungle\"]}}");
    Assert.All(providers, apply => Assert.False(apply(none).isDefined));
  }

  [Fact]
  public void midgameInterstitialsComeAtThePeriodThenMultipliedUpToTheMaximumUntilStopped() {
    Game.start();
    var ads = LORVARELGame.instance.ads.pureValue.getOrElse(null);
    var shownAt = new List<float>();
    var start = Time.time;
    // Only the "inapp" placement is counted, and elapsed seconds are rounded so they compare
    // exactly.
    Action<string> shown = placement => { if (placement == "inapp") shownAt.Add((float) Math.Round(Time.time - start)); };
    AppTrackerAndroid.onModuleLoadedEvent += shown;
    try {
      ads.startMidgameInterstitials();
      Scenes.run(1000);
      ads.stopMidgameInterstitials();
      Scenes.run(1000);
    }
    finally { AppTrackerAndroid.onModuleLoadedEvent -= shown; }
    // Gaps of 4, 6 and 6 seconds show the period growing and then staying at a cap, and the second
    // 1000 frames after stopping add nothing.
    Assert.Equal(new float[] { 2, 6, 12, 18 }, shownAt);
  }

  [Fact]
  public void rewardedAdsCompleteTheirFutureWhenWatched() {
    Game.start();
    // Indexes 0, 2 and 3 are Leadbolt, Vungle and InMobi; StartApp gives no rewarded ad here.
    foreach (var apply in new[] { providers[0], providers[2], providers[3] }) {
      var incentivized = apply(config()).getOrElse(null).incentivized.getOrElse(null);
      Assert.True(incentivized.has());
      Assert.Equal("Some(True)", incentivized.show().pureValue.ToString());
    }
    // A failing video and a lower Vungle.watched than the 30 set by Game.start are expected to
    // make only Leadbolt and Vungle report False.
    AppTrackerAndroid.videoFails = true;
    Vungle.watched = 5;
    foreach (var apply in new[] { providers[0], providers[2] })
      Assert.Equal("Some(False)", apply(config()).getOrElse(null).incentivized.getOrElse(null).show().pureValue.ToString());
  }

  [Fact]
  public void inMobiIsReadyAfterItsLoadAndFailedAfterAReportedFailure() {
    Game.start();
    var ad = new InmobiInterstitial("inmobi-app", false);
    Assert.True(ad.isReady());
    Assert.False(ad.hasFailed());
    // noFill only affects ads created after it is set, so a second instance is made.
    IMInterstitial.noFill = true;
    ad = new InmobiInterstitial("inmobi-app", false);
    Assert.False(ad.isReady());
    Assert.True(ad.hasFailed());
  }

  [Fact]
  public void aNoAdsPurchaseHidesTheBannerAndEndsTheAds() {
    Game.start();
    Assert.Equal(new[] { StartAppWrapper.BannerPosition.BOTTOM }, StartAppWrapper.banners);
    // The purchase is undone in finally, so later tests start with ads again.
    TLPIAB.markPurchased("no_ads");
    try {
      Assert.Empty(StartAppWrapper.banners);
      // World 3 is locked, and once no-ads is bought its unlock screen is expected to hide the
      // watch-ads button.
      Engine.click(Scenes.worldButton(3));
      Assert.False(Scenes.worldUnlock.watchAds.gameObject.activeSelf);
      // A fresh start checks that the new game instance makes no ads at all.
      Game.start();
      Assert.False(LORVARELGame.instance.ads.pureValue.isDefined);
    }
    finally { TLPIAB.markPurchased("no_ads", false); }
  }

  [Fact]
  public void unsupportedBillingMeansNoAdsWasNotPurchasedOnStart() {
    // Game.start sets supported back to true, so the next test to start sees billing again.
    TLPIAB.supported = false;
    Assert.Equal("Some(False)", new IAPData("key", "unsupported_sku").noAdsPurchasedOnStart.pureValue.ToString());
    TLPIAB.supported = true;
  }
}
