/*
 * Shows the finishing time once, in Start, taken from the ConclusionManager, or zero when none is
 * registered.
 */
using System;
using TMPro;
using UnityEngine;

namespace quicken {
	public class CompletionTimeLabel : MonoBehaviour {
		private TextMeshProUGUI label;

		private float elapsed => ServiceLocator.Available<ConclusionManager>()
			? ServiceLocator.Get<ConclusionManager>().elapsedTime
			: 0;

		private void Awake() {
			label = GetComponentInChildren<TextMeshProUGUI>();
		}

		private void Start() {
			// Hours are dropped; 75.5 seconds shows as 01:15.50.
			label.text = TimeSpan.FromSeconds(elapsed).ToString(@"mm\:ss\.ff");
		}
	}
}
