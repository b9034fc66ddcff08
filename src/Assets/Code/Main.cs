/*
 * Runs the game from scene 1. Start keeps this object across loads and adds the game library. It
 * then makes a WorldModel per WorldBinding, with every world but the first locked, and hands one
 * shared selectedWorld to every screen. Screen events then drive the flow. A world click plays the
 * world or, when it is locked, shows the unlock screen. A watched rewarded ad unlocks the selected
 * world and plays it. A won round unlocks the next world and goes back to World Select. show keeps
 * one screen active and reports it to analytics, and Update ticks that screen.
 */
using System;
using System.Linq;
using Assets.Code.Models;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code {
    /// <summary>
    /// The start, on scene 1: makes the game library, a model per world and the screens, shows one
    /// screen at a time and plays the worlds that the player picks.
    /// </summary>
    public class Main : MonoBehaviour {
        [SerializeField] private WorldSelectScreen worldSelect;
        [SerializeField] private WorldUnlockScreen worldUnlock;
        [SerializeField] private PlayScreen play;
        [SerializeField] private BaseCar carPrefab;
        [SerializeField] private CarSprites carSprites;

        private LORVARELGame game;
        private WorldModel[] worlds;
        private RxRef<WorldModel> selectedWorld;
        private Screen shown;

        void Start() {
            DontDestroyOnLoad(gameObject);
            game = gameObject.AddComponent<LORVARELGame>();
            // The order that FindObjectsOfType returns decides which world is first and therefore
            // starts unlocked.
            worlds = FindObjectsOfType<WorldBinding>().Select((b, i) => new WorldModel(b, i > 0)).ToArray();
            selectedWorld = RxRef.a(worlds[0]);
            var incentivized = RxRef.a(F.none<LORVARELGame.ShowIncentivizedAd>());
            // Until the ads future succeeds, incentivized stays none, so the unlock screen has no
            // ad to offer.
            game.ads.onSuccess(ads => ads.currentIncentivized.subscribe(ad => incentivized.value = ad));

            foreach (var screen in new Screen[] { worldSelect, worldUnlock, play }) {
                // Every screen gets afterAwake and the shared selection before the screen-specific
                // inits below.
                screen.afterAwake();
                screen.init(selectedWorld);
            }
            worldSelect.init(worlds);
            worldUnlock.init(incentivized);

            worldSelect.worldClick.subscribe(world => {
                selectedWorld.value = world;
                if (world.locked.value) show(worldUnlock); else playWorld(world);
            });
            worldUnlock.watchedIncentivized.subscribe(_ => {
                selectedWorld.value.locked.value = false;
                playWorld(selectedWorld.value);
            });
            play.finished.subscribe(result => {
                // next is the index after the selected world; after winning world 2 (index 1),
                // world 3 (index 2) unlocks. After the last world, or after a lost round, nothing
                // changes.
                var next = Array.IndexOf(worlds, selectedWorld.value) + 1;
                if (result._1 && next < worlds.Length) worlds[next].locked.value = false;
                play.disable();
                show(worldSelect);
            });
            show(worldSelect);
        }

        private void playWorld(WorldModel world) {
            Application.LoadLevel(world.binding.levelScene);
            // The label passed to the play screen is the world's number, counted from 1.
            play.init(carPrefab, carSprites, world.binding, (Array.IndexOf(worlds, world) + 1).ToString());
            show(play);
        }

        private void show(Screen screen) {
            // Hides the previous screen before the new one is shown.
            if (shown != null) shown.gameObject.SetActive(false);
            shown = screen;
            screen.gameObject.SetActive(true);
            game.analytics.AppView(screen.analyticsScreenName);
        }

        void Update() { shown.tick(); }
    }
}
