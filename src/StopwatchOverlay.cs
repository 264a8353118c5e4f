/*
 * Shows the ConclusionManager's elapsed time each frame as minutes, seconds and hundredths, or
 * zero when no ConclusionManager is registered.
 */
using System;
using TMPro;
using UnityEngine;

namespace quicken {
    public class StopwatchOverlay : MonoBehaviour {
        private TextMeshProUGUI label;

        private void Awake() {
            label = GetComponentInChildren<TextMeshProUGUI>();
        }

        private void Update() {
            var stopwatch = TimeSpan.FromSeconds(elapsed);
            // E.g. 75.5 s shows "01:15.50"; mm is only the minutes part, so hours are not shown.
            label.text = stopwatch.ToString(@"mm\:ss\.ff");
        }

        private float elapsed => ServiceLocator.Available<ConclusionManager>() ? ServiceLocator.Get<ConclusionManager>().elapsedTime : 0f;
    }
}
