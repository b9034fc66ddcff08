/*
 * Base for the game's screens: subclasses override the virtual flags and hooks. The public init
 * derives a readable name from the type, stores the selected-world stream and then calls the
 * protected init hook. analyticsScreenName joins that name with nameSuffix, and textOutlines gives
 * child texts outlines that are recolored whenever the selected world changes.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Code.Models;
using Assets.Vendor.LORVARELGame.LORVARELAds;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Code {
    public class Screen : MonoBehaviour {
        protected string nameSuffix = string.Empty;
        protected IRxVal<WorldModel> selectedWorld;

        [NonSerialized] public string baseScreenName;

        public virtual bool useBackground { get { return true; } }
        public virtual bool recordInHistory { get { return true; } }

        public virtual void afterAwake() {}
        public virtual void disable() {}
	    public virtual void tick() {}

        protected virtual void init() {}

        public void init(IRxVal<WorldModel> selectedWorld) {
            // Removes every "Screen" and splits camel case, e.g. WorldSelectScreen becomes "World
            // Select".
            baseScreenName = Regex.Replace(GetType().Name.Replace("Screen", String.Empty), "([a-z])([A-Z])", "$1 $2");
            this.selectedWorld = selectedWorld;
            // The hook runs after selectedWorld is stored, so overrides can use it.
            init();
        }

        public string analyticsScreenName {
            get {
                var name = baseScreenName;
                // e.g. "Play" with suffix "3" gives "Play 3".
                if (nameSuffix != String.Empty) name += " " + nameSuffix;
                return name;
            }
        }

        protected void textOutlines(IRxVal<WorldModel> selectedWorld) {
            // Inactive children are included, and each call adds new outline components.
            var texts = GetComponentsInChildren<Text>(true);
            var outlines = texts
                .Select(t => t.gameObject.AddComponent<SuperOutline>())
                .ToArray();
            foreach (var outline in outlines) {
                outline.effectDistance = Vector2.one * 7;
                outline.count = 15;
                outline.useGraphicAlpha = false;
            }
            // Every world pushed to the stream recolors all texts and outlines from its binding.
            selectedWorld.subscribe(w => {
                foreach (var text in texts) text.color = w.binding.levelButtonColor;
                foreach (var outline in outlines) outline.effectColor = w.binding.levelButtonOulineColor;
            });
        }
    }
}
