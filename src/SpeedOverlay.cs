/*
 * Shows the hero's speed with two decimals, e.g. 7.456 as "07.46", and hides itself while there is
 * no hero.
 */
using UnityEngine;
using TMPro;

namespace quicken {
    public class SpeedOverlay : MonoBehaviour {
        private FPSController target = null;

        [SerializeField]
        TextMeshProUGUI label = default;

        private void Awake() {
            // Subscribed in Awake rather than OnEnable because the handler deactivates this object
            // and must still run to reactivate it.
            Critter.onControllerChanged += OnControllerChanged;
        }

        private void OnDestroy() {
            Critter.onControllerChanged -= OnControllerChanged;
        }

        private void OnControllerChanged(Critter obj) {
            // Drops the target only when the controller that stopped being the hero is the one
            // shown.
            if (target && target == obj.fps && !obj.isHero) {
                target = null;
            }
            if (obj.isHero) {
                target = obj.fps;
            }
            gameObject.SetActive(target);
        }

        private void FixedUpdate() {
            if (!target) {
                return;
            }
            var speed = target.velocity.magnitude;
            label.text = speed.ToString("00.00");
        }
    }
}
