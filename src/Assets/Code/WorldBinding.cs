using UnityEngine;

namespace Assets.Code {
    /// <summary>A world's settings, on the world's object; its plugins sit beside it.</summary>
    public class WorldBinding : MonoBehaviour {
        public Sprite playIcon;
        public float carZ, cameraY;
        public Color finishColor, levelButtonColor, levelButtonOulineColor;
        public bool advancedMode;
        public string levelScene;
        /// <summary>The store's SKU that unlocks the world; empty when it can't be bought.</summary>
        public string sku;
    }
}
