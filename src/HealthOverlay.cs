/*
 * Hero health display made of a segmented bar, a trailing delta bar, and an icon whose color and
 * rotation follow the health fraction. Start waits for a critter manager and then a hero, and
 * builds one health event from the hero's Mortal so the display shows the starting state. Later
 * updates come from the static health event while enabled.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace quicken {
	public class HealthOverlay : MonoBehaviour {
		[SerializeField]
		private Image icon;
		[SerializeField]
		private Transform iconAxis;
		[SerializeField]
		private Color deltaColor = Color.red;
		[SerializeField]
		private Color[] colors = new Color[] { Color.red, Color.yellow, Color.green };
		[SerializeField]
		private SegmentedBar healthBar;
		[SerializeField]
		private SegmentedBar deltaBar;

		private Critter hero => ServiceLocator.Get<CritterManager>().hero;

		private IEnumerator Start() {
			yield return new WaitUntil(() => {
				return ServiceLocator.Available<CritterManager>();
			});

			yield return new WaitUntil(() => {
				return hero;
			});

			OnHealthChanged(new MortalEvent(hero.GetComponent<Mortal>(), BlastEvent.GetNullBlastEvent(), 1, false, false));
		}

		private void OnEnable() {
			Mortal.onChange += OnHealthChanged;
		}

		private void OnDisable() {
			Mortal.onChange -= OnHealthChanged;
		}

		private void OnHealthChanged(MortalEvent obj) {
			if(obj.context.owner != hero) {
				return;
			}

			// Events that change no hp leave the display untouched.
			if(obj.deltaHP == 0) {
				return;
			}

			var color = GetColor(obj.context.healthPercent);

			// The main bar jumps at once while the delta bar animates to the same hp, so the lost
			// part shows briefly in deltaColor.
			healthBar.Set(obj.context.hpTotal * 2, obj.context.hp, color);
			deltaBar.Animate(obj.context.hpTotal * 2, obj.context.hp, deltaColor, 0.5f, 0.5f);
			icon.DOKill();
			icon.DOColor(color, 0.5f);
			icon.transform.DOKill(true);
			icon.transform.DOPunchScale(Vector3.one * 0.2f, 0.5f, 3);
			// Rotates from 0 degrees at full health to 180 at none; a health fraction of 0.25
			// gives 135.
			iconAxis.localRotation = Quaternion.Euler(Vector3.forward * 180 * (1 - obj.context.healthPercent));
		}

		private Color GetColor(float percent) {
			// With three colors, a fraction of 0.2 maps to index 0 and 1.0 maps to index 2.
			int sample = Mathf.Lerp(0, colors.Length, percent.Clamp01() * 0.9999f).FloorToInt();
			return colors[sample];
		}
	}
}
