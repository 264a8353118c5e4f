using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace quicken {
	public class DamageIndicator : MonoBehaviour {
		private Image arrow;

		private Critter hero => ServiceLocator.Get<CritterManager>().hero;

		private void Awake() {
			arrow = GetComponentInChildren<Image>();
		}

		private void OnEnable() {
			Mortal.onHit += OnHit;

			// Starts hidden each time it is enabled, until a hit fades it in.
			arrow.color = arrow.color.Alpha(0);
		}

		private void OnDisable() {
			Mortal.onHit -= OnHit;
		}

		private void OnHit(Mortal mortal, Vector3 sourcePosition) {
			// heroic damage
			if (mortal == hero.mort) {
				// compute rotation from sourcePosition
				arrow.transform.localRotation = GetUIRotation(sourcePosition - mortal.owner.fps.centerOfMass);

				// Kills the previous fade so a new hit restarts at full opacity.
				arrow.DOKill();
				arrow.color = arrow.color.Alpha(1);
				arrow.DOFade(0, 0.5f);
			}
		}

		private Quaternion GetUIRotation(Vector3 direction) {
			var cameratransform = ServiceLocator.Get<CameraManager>().herocam.transform;

			// transform the direction by the camera so 'forward' is in the same direction as the user's view
			var fromWorldToScreen = cameratransform.InverseTransformDirection(direction);

			// remove the up component (the camera's own up, in its space)
			var projectedOnPlane = Vector3.ProjectOnPlane(fromWorldToScreen, Vector3.up);

			// find the angle between right and whatever direction is left
			var angle = -Vector3.SignedAngle(Vector3.right, projectedOnPlane, Vector3.up);

			// set the rotation
			return Quaternion.Euler(0, 0, angle);
		}
	}
}
