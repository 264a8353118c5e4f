/*
 * Shakes the camera through two Cinemachine impulse sources: a bump when a critter lands, and
 * recoil scaled by the weapon's cameraRecoil when a weapon fires. Both fire only for the
 * hero-controlled critter.
 */
using Cinemachine;
using UnityEngine;

namespace quicken
{
	public class CameraImpulse : MonoBehaviour
	{
		[SerializeField] private CinemachineImpulseSource recoil;
		[SerializeField] private CinemachineImpulseSource bump;

		private void Awake()
		{

		}
		private void OnEnable()
		{
			FPSController.onGroundEnter += OnGroundEnter;
			WeaponFire.onFire += OnWeaponFire;
		}

		private void OnDisable()
		{
			FPSController.onGroundEnter -= OnGroundEnter;
			WeaponFire.onFire -= OnWeaponFire;
		}

		private void OnGroundEnter(FPSController obj)
		{
			if (obj.owner.isHero)
			{
				bump.GenerateImpulse();
			}
		}

		private void OnWeaponFire(WeaponFire obj)
		{
			if (obj.controller.owner.isHero)
			{
				recoil.GenerateImpulse(obj.weapon.cameraRecoil);
			}
		}
	}
}
