/*
 * Tests of configuration loading and reading. They cover taking the first config URL that answers,
 * placing the go button from it, and warning without failing when a key is missing. They also
 * check JsonConfig's typed reads, where opt… returns an Option and get… throws, and what struct
 * ToString prints. The rest cover the two-way AdNetwork names, stable A/B variant assignment with
 * weighted splits, and sending A/B events only when analytics is on. Game.console captures what
 * the game writes to the console, so the tests can check warnings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Utils;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Config;
using com.beltelor.LORVARELGame.Extensions;
using com.beltelor.LORVARELLib.ABTest;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using Xunit;

public class ConfigTests {
  [Fact]
  public void theConfigComesFromTheFirstUrlThatAnswersAndPlacesTheGoButton() {
    // The first URL points at a missing file, so a warning is logged and the second URL, the
    // shared config file, is used.
    var log = Game.console(() => Game.start("file:///nowhere/config.json", Scenes.configUrl));
    Assert.Contains("Warning: Can't fetch configuration from file:///nowhere/config.json", log);
    // Single also asserts that the play scene has exactly one RectTransform, inactive ones
    // included.
    var go = Scenes.play.GetComponentsInChildren<RectTransform>(true).Single().gameObject;
    Assert.Equal(new Vector2(-90, -45), go.GetComponent<RectTransform>().anchoredPosition);
    Assert.Equal(Vector3.one * 1.5f, go.GetComponent<RectTransform>().localScale);
    // The pulse is expected to start at 1.35, which is 0.9 times the 1.5 scale, within 3 decimal
    // places.
    Assert.Equal(0.9f * 1.5f, go.GetComponent<SinusoidScale>().from, 3);
  }

  [Fact]
  public void aConfigWithoutTheGoButtonOnlyWarnsAndNeverMeansNoAds() {
    // This config has no play-button position, which only logs a warning: the config still loads,
    // "never" turns the ads off, and world select still opens.
    var log = Game.console(() => Game.start(Game.configFile("{\"ads-enabled-when\": {\"type\": \"never\"}}")));
    Assert.Contains("Warning: System.Collections.Generic.KeyNotFoundException: Config has no valid 'game.play-button-pos-new'", log);
    Assert.True(LORVARELGame.instance.configuration.pureValue.isDefined);
    Assert.False(LORVARELGame.instance.ads.pureValue.isDefined);
    Assert.True(Scenes.worldSelect.gameObject.activeSelf);
  }

  [Fact]
  public void valuesAreReadByTypeAndAMissingOrMistypedOneThrowsOnGet() {
    // a.b is a number, a.s a string and a.t a bool; the top-level "g+" and "rate" keys feed
    // LinksCfg.
    var cfg = new JsonConfig("{\"a\": {\"b\": 2.5, \"s\": \"x\", \"t\": true}, \"g+\": \"gp\", \"rate\": \"r\"}");
    Assert.Equal(2.5f, cfg.getFloat("a.b"));
    Assert.Equal("Some(True)", cfg.optBool("a.t").ToString());
    // A mistyped value, or a path that runs through a number, gives None; the get forms throw
    // KeyNotFoundException for both mistyped and missing keys.
    Assert.False(cfg.optFloat("a.s").isDefined);
    Assert.False(cfg.optString("a.b.c").isDefined);
    Assert.Throws<KeyNotFoundException>(() => cfg.getFloat("a.s"));
    Assert.Throws<KeyNotFoundException>(() => cfg.getSubConfig("a.missing"));

    var links = new LinksCfg(cfg);
    // googlePlus is read from the "g+" key, and the indexer with "rate" is expected to give the
    // same as the rate property.
    Assert.Equal("Some(gp)", links.googlePlus.ToString());
    Assert.Equal(links.rate.ToString(), links["rate"].ToString());
    Assert.False(links.twitter.isDefined);
  }

  [Fact]
  public void structsLogEachValueUnderItsOwnName() {
    // The emitter takes its networks from the "ad-networks" list, and ToString later prints them
    // joined by ", ".
    var emitter = new AdNetworkEmitter(new JsonConfig("{\"ad-networks\": [\"vungle\", \"leadbolt-direct\"]}"));
    // The positional arguments are startDelay, quitDelay, manual, midgame, refreshPeriod,
    // globalDelay, globalCooldown and the emitter, matching the names in the expected string;
    // whole floats print without decimals, such as 1 for 1f.
    var cfg = new InterstitialsCfg(F.none<float>(), F.some(1f), F.none<InterstitialsCfg.Manual>(),
      F.some(new InterstitialsCfg.Midgame(2, 6, 2)), 10, 20, 30, emitter);
    Assert.Equal(
      "Interstitials[startDelay: None, quitDelay: Some(1), manual: None, midgame: Some(Midgame[periodS: 2, maxPeriodS: 6, counterMultiplier: 2]), " +
      "refreshPeriod: 10, globalDelay: 20, globalCooldown: 30, adNetworks: vungle, leadbolt-direct]", cfg.ToString());
  }

  [Fact]
  public void adNetworkNamesGoBothWays() {
    // Every enum value's name is expected to map back to the same value.
    foreach (AdNetwork network in Enum.GetValues(typeof(AdNetwork)))
      Assert.Equal(network, AdNetworkNames.map.reverse[network.name()]);
    Assert.Equal("leadbolt-direct", AdNetwork.LeadboltDirect.name());
  }

  [Fact]
  public void aClientKeepsItsVariantAndVariantsSplitByWeight() {
    var cfg = new JsonConfig(System.IO.File.ReadAllText(new Uri(Scenes.configUrl).LocalPath)).getSubConfig("ab-tests.go-button");
    var test = ABTest.fromConfig("go-button", cfg);
    // A client id always gets the same variant, so fixed ids can be expected to land on fixed
    // names.
    Assert.Equal("still", test.getAssignedVariant("client-0").name);
    Assert.Equal("pulse", test.getAssignedVariant("client-1").name);
    // Out of 4000 ids, 2850 to 3150 are expected to get "still", which is about 75% give or take
    // 150.
    var still = Enumerable.Range(0, 4000).Count(i => test.getAssignedVariant("client-" + i).name == "still");
    Assert.InRange(still, 2850, 3150);
  }

  [Fact]
  public void abTestEventsAreSentOnlyWhenUseAnalyticsIsOn() {
    Game.start();
    // Without "use-analytics" the test sends events; the single variant has weight 1, so every
    // client gets "only".
    var on = ABTestWithGA.a("go-button", new JsonConfig("{\"variants\": [{\"name\": \"only\", \"weight\": 1}]}"));
    on.registerView();
    on.registerAction("clicked");
    var off = ABTestWithGA.a("go-button", new JsonConfig("{\"use-analytics\": false, \"variants\": [{\"name\": \"only\", \"weight\": 1}]}"));
    off.registerView();
    // Skip(1) drops the World Select screen hit from Game.start, and "off" adds no hits after its
    // view.
    Assert.Equal(new[] { "event AB go-button / only / AB View", "event AB go-button / only / clicked" }, Game.hits.Skip(1));
  }
}
