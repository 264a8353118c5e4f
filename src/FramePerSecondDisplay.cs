/*
 * Refreshes an FPS label every refreshRate seconds with the last frame's rate and the average rate
 * since startup.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace quicken {
    public class FramePerSecondDisplay : MonoBehaviour {
        private const string format = "000";

        [SerializeField]
        private TextMeshProUGUI label = default;
        [SerializeField]
        private float refreshRate = 0.1f;

        private IEnumerator Start() {
            while (enabled) {
                yield return new WaitForSeconds(refreshRate);
                // Taken from the last unscaled frame time, e.g. 0.016 s gives 62, shown as "062".
                var frameRate = (int)(1f / Time.unscaledDeltaTime);
                // Frames since startup divided by scaled seconds since startup.
                var avgFrameRate = (Time.frameCount / Time.time);
                label.text = frameRate.ToString(format) + " FPS\n" + avgFrameRate.ToString(format) + " AVRG";
            }
        }
    }
}
