/*
 * A clickable world button that shows the world's number and colour. Its lock icon shows the
 * world's locked flag as it stood at the last tick.
 */
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code {
    /// <summary>A world's button on World Select: its number, its colour and its lock.</summary>
    public class WorldButton : UIClickForwarder {
        [SerializeField] private Text label;
        [SerializeField] private GameObject lockIcon;
        private WorldModel world;

        public void setIndex(int index) { label.text = index.ToString(); }

        public void setWorld(WorldModel world) {
            this.world = world;
            label.color = world.binding.levelButtonColor;
            // setWorld must run before any tick, because tick reads world.
            tick();
        }

        /// <summary>
        /// Reads locked once, so the icon only changes when tick runs again.
        /// </summary>
        public void tick() { lockIcon.SetActive(world.locked.value); }
    }
}
