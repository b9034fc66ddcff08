using UnityEngine;

namespace Assets.Code.GamePlugins {
    /// <summary>A world's own rule, on the world's object; init runs at the start of each round.</summary>
    public abstract class BaseGamePlugin : MonoBehaviour {
        public abstract void init(WorldBinding world, PlayScreen screen);
    }
}
