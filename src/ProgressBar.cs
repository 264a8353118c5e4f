using UnityEngine;
using UnityEngine.UI;

namespace quicken {
    public class ProgressBar : MonoBehaviour {
        [SerializeField]
        private Image fill = default;

        private void Awake() {
            // Each bar gets its own material copy so changes on one bar do not alter every bar
            // sharing the asset.
            fill.material = Instantiate(fill.material);
        }

        private void OnDestroy() {
            // The copy is this bar's own, so it goes with the bar.
            Destroy(fill.material);
        }

        public void Set(float progress) {
            fill.fillAmount = progress;
        }

        public void SetColor(Color color) {
            fill.color = color;
        }
    }
}
