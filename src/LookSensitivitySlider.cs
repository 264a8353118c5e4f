/*
 * Slider setting bound to the stored look speed. When a config is assigned, the label rescales the
 * slider position to 1 at its minimum and 10 at its maximum.
 */
using UnityEngine;

namespace quicken {
	public class LookSensitivitySlider : ASliderSetting {
		[SerializeField]
		private FPSControllerConfig config;

		protected override float GetDefaultValue() {
			return settings.lookspeed;
		}

		protected override void OnValueChanged(float value) {
			settings.lookspeed = value;
		}

		protected override void UpdateTexts(float value = 0) {
			if (config == null) {
				base.UpdateTexts(0);
				return;
			}

			var actual = Mathf.Lerp(1, 10, Mathf.InverseLerp(slider.minValue, slider.maxValue, value));

			valueText.text = actual.ToString("F0");
		}
	}
}
