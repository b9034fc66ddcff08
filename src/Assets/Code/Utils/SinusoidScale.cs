using UnityEngine;

namespace Assets.Code.Utils {
	/// <summary>
	/// Pulses the scale between from and to on a sine of time.
	/// </summary>
	public class SinusoidScale : MonoBehaviour {
		public float from = 0.9f, to = 1.1f, speed = 4;

		void Update() {
			transform.localScale = Vector3.one * Mathf.Lerp(from, to, (Mathf.Sin(Time.time * speed) + 1) / 2);
		}
	}
}
