/*
 * Slider setting bound to the stored field of view. The label maps the slider value into the
 * camera config's range, so 0.5 between 60 and 100 shows 80.
 */
using UnityEngine;

namespace quicken {
	public class FOVSlider : ASliderSetting {
		[SerializeField]
		private CameraConfig config;

		protected override float GetDefaultValue() {
			return settings.fov;
		}

		protected override void OnValueChanged(float value) {
			settings.fov = value;
		}

		protected override void UpdateTexts(float value = 0) {
			// Without a config, the base label update is used with zero.
			if(config == null) {
				base.UpdateTexts(0);
				return;
			}

			var actual = Mathf.Lerp(config.fieldOfViewMin, config.fieldOfViewMax, value);

			valueText.text = actual.ToString("F0");
		}
	}
}
