/*
 * Fades an image whenever the hero's controller lands or leaves the ground. The controller's
 * current grounded state picks the alpha, not which event fired. Other critters' controllers are
 * ignored, and it subscribes only while enabled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace quicken {
	public class GroundIndicator : MonoBehaviour {
		[SerializeField]
		private Image target;
		[SerializeField]
		private float onAlpha = 0.5f;
		[SerializeField]
		private float offAlpha;

		private void OnEnable() {
			FPSController.onGroundEnter += OnGroundEnter;
			FPSController.onGroundExit += OnGroundExit;
		}

		private void OnDisable() {
			FPSController.onGroundEnter -= OnGroundEnter;
			FPSController.onGroundExit -= OnGroundExit;
		}

		private void OnGroundEnter(FPSController obj) {
			Transition(obj);

		}

		private void OnGroundExit(FPSController obj) {
			Transition(obj);
		}

		private void Transition(FPSController obj) {
			if(obj.owner.isHero) {
				if (obj.isGrounded) {
					target.DOFade(onAlpha, 0.4f)
						.SetEase(Ease.OutElastic);
				}
				else {
					target.DOFade(offAlpha, 0.4f)
						.SetEase(Ease.OutElastic);
				}
			}
		}
	}
}
