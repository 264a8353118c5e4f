/*
 * Each frame, shows the hero's fuel fraction on a bar and moves two notches outward from the
 * center by up to half the width each, spinning them in opposite directions.
 */
using UnityEngine;

namespace quicken {
	public class FuelOverlay : MonoBehaviour {
		private const float width = 128;
		private const int revolutions = 10;

		[SerializeField]
		private ScaledProgressBar progressBar;

		[SerializeField]
		private Transform leftNotch;
		[SerializeField]
		private Transform rightNotch;

		private void Update() {
			var fps = ServiceLocator.Get<CritterManager>()?.hero?.fps;

			if (fps) {
				float percent = fps.fuel.percent;

				progressBar.progress = fps.fuel.percent;
				leftNotch.localPosition = Vector2.left * percent * width / 2;
				rightNotch.localPosition = Vector2.right * percent * width / 2;
				// There are ten turns over the full range. At 0.5 fuel a notch sits 32 units out
				// and has rotated 1800 degrees.
				leftNotch.localRotation = Quaternion.Euler(Vector3.forward * percent * 360 * revolutions);
				rightNotch.localRotation = Quaternion.Euler(Vector3.back * percent * 360 * revolutions);
			}
		}
	}
}
