/*
 * Moves the weapon model in a sine bob scaled by the hero's horizontal speed, easing each frame
 * toward the rest position plus the offset. The rest position is taken once the CritterManager is
 * available.
 */
using System.Collections;
using UnityEngine;

namespace quicken
{
	public class WeaponAnimator_Bob : MonoBehaviour
	{
		[SerializeField]
		private Transform target = null;

		[SerializeField]
		private WeaponAnimator_Config config = null;


		Quaternion targetRotation;
		Vector3 restPosition;

		float phase = 0f;

		void Awake()
		{
			// Puts the whole weapon hierarchy on the Weapon layer.
			gameObject.SetLayerRecursively(CollisionLayer.Weapon);
		}

		IEnumerator Start()
		{
			yield return new WaitUntil(() => ServiceLocator.Available<CritterManager>());
			restPosition = target.localPosition;
		}

		private void Update()
		{
			var hero = ServiceLocator.Get<CritterManager>().hero;
			if (hero)
			{
				var bob = config.bob;

				var gspeed = Vector3.Scale(hero.fps.velocity, new Vector3(1, 0, 1)).magnitude;
				// Maps horizontal speed to 0..1. With a max of 15 and a speed of 7.5, amplify is
				// 0.5, and an escalation of 5 then makes the scale 3.5.
				var amplify = Mathf.InverseLerp(0f, bob.movementBobMaxVelocity, gspeed);
				var speedscale = 1f + (amplify * bob.movementBobSpeedEscalation);
				var amountscale = 1f + (amplify * bob.movementBobAmountEscalation);

				phase += Time.deltaTime * speedscale;
				phase %= float.MaxValue;

				var offset = new Vector3(
					Mathf.Sin(bob.bobSpeed.x * phase),
					Mathf.Sin(bob.bobSpeed.y * phase),
					Mathf.Sin(bob.bobSpeed.z * phase)
				);
				offset = Vector3.Scale(offset, bob.bobAmount * amountscale);

				target.localPosition = Vector3.Lerp(target.localPosition, restPosition + offset, Time.deltaTime * bob.bobLerpSpeed);
			}
		}
	}
}
