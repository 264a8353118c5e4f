/*
 * Toggle setting that reads and writes the stored invert-mouse-Y flag.
 */
using UnityEngine;

namespace quicken {
	public class InvertMouseYToggle : AToggleSetting {
		protected override bool GetDefaultValue() {
			return settings.isMouseYInverted;
		}

		protected override void OnValueChanged(bool value) {
			settings.isMouseYInverted = value;
		}
	}
}
