/*
 * One key/value row, which takes the first two TextMeshPro labels in its children, in hierarchy
 * order, as key then value.
 */
using TMPro;
using UnityEngine;

namespace quicken {
	public class DebugMeterRecord : MonoBehaviour {
		private TextMeshProUGUI keyLabel;
		private TextMeshProUGUI valueLabel;

		private void Awake() {
			var texts = GetComponentsInChildren<TextMeshProUGUI>();
			keyLabel = texts[0];
			valueLabel = texts[1];
		}

		public void Set(string label, string value) {
			keyLabel.text = label;
			valueLabel.text = value;
		}
	}
}
