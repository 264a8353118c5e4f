/*
 * Draws a fill image split into segments by its own material copy, either set at once or tweened
 * with DOTween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace quicken {
    public class SegmentedBar : MonoBehaviour {
        [SerializeField]
        private Image fill = default;

        [SerializeField]
        private int incrementsPerSegment = 1;

        private void Awake() {
            // Gives each bar its own material, so the _Segments count set below leaves other
            // images that share the material unchanged.
            fill.material = Instantiate(fill.material);
        }

        private void OnDestroy() {
            // The copy is this bar's own, so it goes with the bar.
            Destroy(fill.material);
        }

        public void Set(int total, int count) {
            Set(total, count, fill.color);
        }

        public void Set(int total, int count, Color color) {
            // Integer division, e.g. total 10 with 3 per segment gives 3; incrementsPerSegment
            // must not be 0.
            var segments = total / incrementsPerSegment;
            fill.material.SetInt("_Segments", segments);
            fill.fillAmount = (float)count / total;
            fill.color = color;
        }

        public void Animate(int total, int count, Color color, float duration, float delay) {
            var segments = total / incrementsPerSegment;
            fill.material.SetInt("_Segments", segments);
            // Stops earlier fill and color tweens on this image so they do not run against the new
            // ones.
            fill.DOKill();
            fill.DOFillAmount((float)count / total, duration).SetDelay(delay);
            fill.DOColor(color, duration).SetDelay(delay);
        }
    }
}
