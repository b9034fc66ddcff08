/*
 * Builds one button per world by cloning the template into the grid, then hides the template.
 * Clicking a clone pushes the matching WorldModel to worldClick. refresh reapplies world data on
 * enable, and tick forwards only to active buttons.
 */
using System.Collections.Generic;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Code {
	public class WorldSelectScreen : Screen {
        [SerializeField] private GameObject grid;
        [SerializeField] private WorldButton button;
        [SerializeField] private ScrollRect scrollRect;
        public UIClickForwarder buyAll;
        private WorldModel[] worlds;
        private List<WorldButton> buttons = new List<WorldButton>();

        private readonly Subject<WorldModel> _worldClick = new Subject<WorldModel>();

        public Observable<WorldModel> worldClick { get { return _worldClick; } }

        public void init(WorldModel[] worlds) {
            this.worlds = worlds;
            for (var i = 0; i < worlds.Length; i++) {
                var b = Object.Instantiate(button);
                b.transform.SetParent(grid.transform, false);
                b.gameObject.SetActive(true);
                // A per-iteration copy, so each click handler keeps its own index instead of the
                // shared loop variable.
                var number = i;

                b.onClick.subscribe(_ => worldClicked(number));
                
                // Displayed numbers start at 1.
                b.setIndex(i+1);
                buttons.Add(b);
            }
            // The template is hidden only after cloning, so clones are activated explicitly above.
            button.gameObject.SetActive(false);
            refresh();
        }

        /// <summary>
        /// If this runs before init, buttons is still empty and refresh does nothing.
        /// </summary>
        void OnEnable() { refresh(); }

        private void worldClicked(int number) { _worldClick.push(worlds[number]); }

        public void refresh() {
            for (var i = 0; i < buttons.Count; i++) {
                buttons[i].gameObject.SetActive(true);
                buttons[i].setWorld(worlds[i]);
            }
        }

        public override void tick() {
			for (var i = 0; i < buttons.Count; i++)
				if(buttons[i].gameObject.activeSelf)
					buttons[i].tick();
		}
    }
}
