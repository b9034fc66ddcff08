/*
 * Tests of the world select and world unlock screens. Starting the game should open world select
 * in the Main scene, showing three world buttons of which only world 1 is unlocked. The tests then
 * check where clicks lead, that a rewarded ad unlocks and plays a world, how the unlock screen
 * handles a missing, failed or watched ad, and how the pack price label gets its text and colours.
 */
using System.Linq;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ShowIncentivizedAd = com.beltelor.LORVARELGame.LORVARELGame.ShowIncentivizedAd;

public class MenuTests {
  [Fact]
  public void theStartFromSceneZeroShowsWorldSelectWithAButtonPerWorld() {
    Game.start();
    Assert.Equal("Main", Application.loadedLevelName);
    Assert.True(Scenes.worldSelect.gameObject.activeSelf);
    Assert.Equal(new[] { "screen World Select" }, Game.hits);
    var labels = Scenes.worldSelect.GetComponentsInChildren<Text>().Select(t => t.text);
    Assert.Equal(new[] { "1", "2", "3" }, labels);
    Assert.Equal(new[] { false, true, true }, new[] { Game.locked(1), Game.locked(2), Game.locked(3) });

    WorldModel clicked = null;
    Scenes.worldSelect.worldClick.subscribe(w => clicked = w);
    Engine.click(Scenes.worldButton(2));
    // Button 2 stands for the second world entry, at index 1.
    Assert.Same(Scenes.worlds[1], clicked.binding);
    Assert.True(Scenes.worldUnlock.gameObject.activeSelf);
  }

  [Fact]
  public void aRewardedAdUnlocksAndPlaysTheLockedWorld() {
    Game.start();
    Engine.click(Scenes.worldButton(3));
    Assert.True(Scenes.worldUnlock.watchAds.gameObject.activeSelf);
    // Under Game.start's settings the ad counts as watched, so this single click goes straight to
    // level 3.
    Engine.click(Scenes.worldUnlock.watchAds.gameObject);
    Assert.Equal("screen Play 3", Game.hits.Last());
    Assert.Equal("Level 3", Application.loadedLevelName);
  }

  [Fact]
  public void theUnlockScreenOffersOnlyAnAdThereIsAndRewardsOnlyAWatchedOne() {
    Game.start();
    var unlock = Scenes.worldUnlock;
    var rewards = 0;
    unlock.watchedIncentivized.subscribe(_ => rewards++);
    // The unlock screen is given a reactive reference, so setting ad.value after init still
    // changes what the next click does.
    var ad = RxRef.a(F.none<ShowIncentivizedAd>());
    unlock.init(ad);
    Assert.False(unlock.hasActiveButtons());
    // An ad that finishes with false gives no reward, and one that finishes with true gives
    // exactly one.
    ad.value = F.some<ShowIncentivizedAd>(() => Future.successful(false));
    Engine.click(unlock.watchAds.gameObject);
    Assert.Equal(0, rewards);
    ad.value = F.some<ShowIncentivizedAd>(() => Future.successful(true));
    Engine.click(unlock.watchAds.gameObject);
    Assert.Equal(1, rewards);
  }

  [Fact]
  public void theUnlockScreenShowsThePackPriceAndOutlinesItsTextsInTheSelectedWorldsColours() {
    // The price for world_3 is set before the game starts, and the label is expected to show it
    // once world 3 is clicked.
    Assets.Vendor.LORVARELGame.TLPIAB.TLPIAB.setPrice("world_3", "$0.99");
    Game.start();
    var price = Scenes.worldUnlock.packPrice;
    // Before any world is clicked, the label uses the first world's colour.
    Assert.Equal(Scenes.worlds[0].levelButtonColor, price.color);
    Engine.click(Scenes.worldButton(3));
    Assert.Equal("$0.99", price.text);
    Assert.Equal(Scenes.worlds[2].levelButtonColor, price.color);
    Assert.Equal(Scenes.worlds[2].levelButtonOulineColor, price.GetComponent<SuperOutline>().effectColor);
  }
}
