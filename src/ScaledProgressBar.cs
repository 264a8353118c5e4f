/*
 * Displays progress by setting the fill transform's scale between min and max.
 */
using UnityEngine;

namespace quicken {
    public class ScaledProgressBar : MonoBehaviour {
        [SerializeField]
        Transform fill;

        [SerializeField]
        private Vector3 min = new Vector3(0, 1, 1);

        [SerializeField]
        private Vector3 max = new Vector3(1, 1, 1);

        private float _percent;
        public float progress {
            get {
                return _percent;
            }
            set {
                // Clamped to 0..1 before lerping, e.g. 0.5 with the default min and max scales
                // fill to (0.5, 1, 1).
                _percent = value.Clamp01();
                fill.localScale = Vector3.Lerp(min, max, _percent);
            }
        }
    }
}
