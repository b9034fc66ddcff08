using UnityEngine;

namespace Assets.Code.Utils {
	public class LoadScene : MonoBehaviour {

		// <summary>
		// Scene to load on Start()
		// </summary>
		public int scene = 1;

		// <summary>
		/// Loads scene specified by <see cref="scene"/> on Start()
		// </summary>
		void Start () {
			// Loads by build index, which defaults to 1.
			Application.LoadLevel(scene);		
		}
	}
}
