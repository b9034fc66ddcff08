/*
 * Unlock offers for a locked world. The three offer buttons start hidden with empty prices. Each
 * value from the stream given to init decides whether watch-ads shows and sets the ad function it
 * calls. Clicking pushes watchedIncentivized only when the ad result is true, while the editor and
 * Windows players push immediately without an ad. OnEnable fills the pack price when the world has
 * purchase details.
 */
using Assets.Code.Models;
using Assets.Vendor.LORVARELGame.LORVARELAds;
using Assets.Vendor.LORVARELGame.TLPIAB;
using OnePF;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code {
    public class WorldUnlockScreen : Screen {
        public UIClickForwarder watchAds;
        public UIClickForwarder buyPack;
        public UIClickForwarder buyAll;
        public Text packPrice, allPrice;

        private Option<LORVARELGame.ShowIncentivizedAd> incOpt;
        public Subject<Unit> watchedIncentivized = new Subject<Unit>();

        public override void afterAwake() {
            watchAds.gameObject.SetActive(false);
            buyPack.gameObject.SetActive(false);
            buyAll.gameObject.SetActive(false);
            allPrice.text = string.Empty;
            packPrice.text = string.Empty;

            watchAds.onClick.subscribe(_ => {
                // In the editor and on Windows players, the reward is granted without showing an
                // ad.
                if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer) {
                    watchedIncentivized.push(Unit._);
                    return;
                }

                // If no ad function is stored, the click does nothing.
                incOpt.each(incFn => incFn().onSuccess(b => {
                    if (b) watchedIncentivized.push(Unit._);
                }));
            });
        }

        protected override void init() { textOutlines(selectedWorld); }

        public void init(IObservable<Option<LORVARELGame.ShowIncentivizedAd>> currentIncentivized) {
            currentIncentivized.subscribe(incOpt => {
                // Shown when an ad function exists, and always in the editor and Windows players.
                watchAds.gameObject.SetActive(incOpt.isDefined || Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer);
                this.incOpt = incOpt;
            });
        }

        void OnEnable() {
            // Both the purchase info and its details must be present; otherwise the previous text
            // stays.
            selectedWorld.value.purchaseInfo.each(p => p.details.value.each(d => packPrice.text = d.Price));
        }

        /// <summary>
        /// True when at least one of the three offer buttons is active.
        /// </summary>
        public bool hasActiveButtons() {
            return watchAds.gameObject.activeSelf || buyPack.gameObject.activeSelf || buyAll.gameObject.activeSelf;
        }
    }
}
