/*
 * Monster input that fires every frame along the object's forward axis while the critter's weapon
 * is not reloading, and holds fire while it reloads.
 */
using UnityEngine;

#pragma warning disable CS0649
namespace quicken
{
	public class AutoFireInputProvider : AMonsterInputProvider
	{
		private void Awake()
		{
			self = GetComponent<Critter>();
		}



		private void Update()
		{
			if (!self.wpn.weaponState.isReloading)
			{
				state = new FPSInputState
				{
					shoot = true,
					lookDirection = transform.forward
				};
			}
			else
			{
				// This fresh state leaves lookDirection at its default value.
				state = new FPSInputState
				{
					shoot = false
				};
			}
		}
	}
}
