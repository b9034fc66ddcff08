using UnityEngine;

namespace Assets.Code {
    /// <summary>On the level scene's "Level" object.</summary>
    public class Level : MonoBehaviour {
        public float bottomLineZ;
    }
}
