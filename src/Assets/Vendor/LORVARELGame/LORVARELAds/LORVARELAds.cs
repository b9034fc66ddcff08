/*
 * Picks up the ad providers that the config enables and lists them in a fixed priority. A banner
 * is shown by the first provider that accepts it, and a coroutine republishes every frame whether
 * any provider has a rewarded ad ready. Midgame interstitials run on a delay chain that grows each
 * time. A run counter cancels older chains, so stop or a new start makes pending delays do
 * nothing.
 */
using System;
using System.Collections;
using System.Linq;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Config;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using ShowIncentivizedAd = com.beltelor.LORVARELGame.LORVARELGame.ShowIncentivizedAd;

namespace Assets.Vendor.LORVARELGame.LORVARELAds {
  /// <summary>
  /// The ads of the providers that the config enables: the banner, midgame interstitials and the
  /// current rewarded ad, each through the first provider that has one.
  /// </summary>
  public class LORVARELAds {
    readonly IAdNetworkProvider[] providers;
    readonly MonoBehaviour behaviour;
    readonly Option<InterstitialsCfg.Midgame> midgame;
    readonly RxRef<Option<ShowIncentivizedAd>> _currentIncentivized = RxRef.a(F.none<ShowIncentivizedAd>());
    readonly ShowIncentivizedAd showIncentivized;
    int midgameRun;
    bool dead;

    public IRxVal<Option<ShowIncentivizedAd>> currentIncentivized => _currentIncentivized;

    public LORVARELAds(LORVARELConfig config, MonoBehaviour behaviour) {
      this.behaviour = behaviour;
      providers = new[] {
        LeadboltAdNet.apply(config), StartAppAdNet.apply(config), VungleAdNet.apply(config), InMobiAdNet.apply(config)
      }.Where(p => p.isDefined).Select(p => p.getOrElse(null)).ToArray();
      midgame = config.interstitials.map(i => i.midgame).getOrElse(F.none<InterstitialsCfg.Midgame>());
      // Picks the provider at call time, not at construction; First throws if no provider has an
      // ad ready at that moment.
      showIncentivized = () => providers.First(p => has(p.incentivized)).incentivized.getOrElse(null).show();

      // Any stops at the first provider whose banner show returns true, so only one banner is
      // shown.
      config.banner.each(b => providers.Any(p => p.banner.map(f => f.show(b.type)).getOrElse(false)));
      refreshInterstitials();
      behaviour.StartCoroutine(followIncentivized());
    }

    static bool has(Option<IncentivizedFns> fns) { return fns.map(f => f.has()).getOrElse(false); }

    IEnumerator followIncentivized() {
      while (!dead) {
        // Re-checked every frame, so an ad that turns ready or is used up shows on the next frame.
        _currentIncentivized.value = providers.Any(p => has(p.incentivized)) ? F.some(showIncentivized) : F.none<ShowIncentivizedAd>();
        yield return null;
      }
    }

    void refreshInterstitials() {
      foreach (var p in providers) p.interstitial.each(f => f.refresh());
    }

    /// <summary>After periodS, then each period times counterMultiplier, at most maxPeriodS.</summary>
    public void startMidgameInterstitials() {
      // Every start gets a new number; older chains see a different midgameRun and stop.
      var run = ++midgameRun;
      midgame.each(m => scheduleMidgame(run, m.periodS, m));
    }

    void scheduleMidgame(int run, float period, InterstitialsCfg.Midgame m) {
      ASync.WithDelay(period, behaviour, () => {
        if (run != midgameRun || dead) return;
        providers.Any(p => p.interstitial.map(f => f.show()).getOrElse(false));
        refreshInterstitials();
        // Delays grow by counterMultiplier up to maxPeriodS; with periodS 30, multiplier 2 and max
        // 120 they run 30, 60, 120, 120 and so on.
        scheduleMidgame(run, Math.Min(period * m.counterMultiplier, m.maxPeriodS), m);
      });
    }

    /// <summary>
    /// Changing the counter alone is enough, because each pending callback compares its run before
    /// showing anything.
    /// </summary>
    public void stopMidgameInterstitials() { midgameRun++; }

    /// <summary>Stops and hides every ad for good.</summary>
    public void suicide() {
      // dead ends the coroutine loop and every midgame chain at their next check.
      dead = true;
      stopMidgameInterstitials();
      foreach (var p in providers) p.banner.each(f => f.hide());
      _currentIncentivized.value = F.none<ShowIncentivizedAd>();
    }
  }
}
