/*
 * Plays a recoil punch on the weapon model whenever the hero's own weapon fires; shots by other
 * critters are ignored.
 */
using DG.Tweening;
using UnityEngine;

namespace quicken
{
	public class WeaponAnimator_Fire : MonoBehaviour
	{
		[SerializeField]
		private Transform target = null;

		[SerializeField]
		private WeaponAnimator_Config config = null;

		void OnEnable()
		{
			WeaponFire.onFire += OnFire;
		}

		void OnDisable()
		{
			WeaponFire.onFire -= OnFire;
		}

		private void OnFire(WeaponFire obj)
		{
			WeaponAnimator_Config.Fire fire = config.fire;
			var hero = ServiceLocator.Get<CritterManager>().hero;
			if (hero == obj.controller.owner)
			{
				// Completing any running tweens first keeps successive punches from stacking on a
				// displaced start.
				target.DOKill(true);
				target.DOPunchPosition(fire.punchPosition, fire.duration, 10, 1f, false);
				target.DOPunchRotation(fire.punchRotation, fire.duration, 10, 1);
			}
		}
	}
}
