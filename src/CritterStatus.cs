/*
 * Floating health display above a critter. Each frame it turns toward the hero camera and sits at
 * an offset above the owner's top point. It hides while its owner is the hero. Static controller
 * and health events, subscribed for the object's whole life, drive it, and each handler ignores
 * events about other critters. On a health change the bar animates to the new hp in a color picked
 * by health fraction, and the punch target bounces.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace quicken {
	public class CritterStatus : MonoBehaviour {
		[SerializeField]
		private Vector3 offset = Vector3.up * 0.2f;
		[SerializeField]
		private Transform punchTarget;
		[SerializeField]
		private SegmentedBar healthBar;
		[SerializeField]
		private Color[] colors = new Color[] { Color.red, Color.yellow, Color.green };
		private Camera camera;
		private Critter owner;

		private void Awake() {
			owner = GetComponentInParent<Critter>();
			// Kept from Awake to OnDestroy: the bar hides itself while its owner is the hero and
			// must still hear when that ends, and follow the owner's health meanwhile.
			Critter.onControllerChanged += OnControllerChanged;
			Mortal.onChange += OnHealthChanged;
		}

		private void OnDestroy() {
			Critter.onControllerChanged -= OnControllerChanged;
			Mortal.onChange -= OnHealthChanged;
		}

		private void Start() {
			camera = ServiceLocator.Get<CameraManager>().herocam;
		}

		private void Update() {
			// Forward points from the bar to the camera, so the bar turns toward the viewer.
			transform.forward = camera.transform.position - transform.position;
			transform.localPosition = owner.fps.topLocal + offset;
		}

		private void OnControllerChanged(Critter obj) {
			if(owner == obj) {
				gameObject.SetActive(!owner.isHero);
			}
		}

		private void OnHealthChanged(MortalEvent obj) {			
			if(obj.context.owner == owner) {
				var color = GetColor(obj.context.healthPercent);
				healthBar.Animate(
					obj.context.hpTotal * 2,
					obj.context.hp,
					color,
					0.5f,
					0);
				// Completing any running punch first resets the scale before the new punch starts.
				punchTarget.DOKill(true);
				punchTarget.DOPunchScale(Vector3.one * 0.2f, 0.5f, 3);
			}
		}

		private Color GetColor(float percent) {
			// Clamping and the 0.9999 factor keep the index below the array length. With three
			// colors, a fraction of 1 gives Lerp 2.9997, which is index 2, and 0.5 gives 1.49985,
			// which is index 1.
			int sample = Mathf.Lerp(0, colors.Length, percent.Clamp01() * 0.9999f).FloorToInt();
			return colors[sample];
		}
	}
}
