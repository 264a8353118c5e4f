/*
 * Hosts a critter's weapon logic in three plain objects created in Awake: switcher, firing and
 * memory. Start waits for the CritterManager and CameraManager services, starts the switcher,
 * marks the controller ready and raises onReady. Only after that do Update and gizmo drawing
 * forward to these objects, in the order switcher, firing, memory. Update also stops while there
 * is no owner.
 */
using System;
using System.Collections;
using UnityEngine;

namespace quicken
{
	public class WeaponController : MonoBehaviour
	{
		public static event Action<WeaponController> onReady;

		public WeaponConfig weapon = null;
		public WeaponSwitcher switcher = null;
		public WeaponFire firing = null;
		public WeaponMemory memory = null;
		public Critter owner = null;

		/// <summary>
		/// Reads the stored state of whichever weapon config is current, so it changes when the
		/// weapon changes.
		/// </summary>
		public WeaponState weaponState { get => memory.GetState(weapon); }
		public WeaponLoadout loadout { get => owner.config.loadout; }
		private bool isReady = false;


		void OnDrawGizmos()
		{
			if (!this.IsGizmoCamera()) return;

			if (isReady)
			{
				firing.OnDrawGizmos();
			}
		}

		void Awake()
		{
			switcher = new WeaponSwitcher(this);
			firing = new WeaponFire(this);
			memory = new WeaponMemory(this);
		}

		IEnumerator Start()
		{
			yield return new WaitUntil(() => ServiceLocator.Available<CritterManager>());
			yield return new WaitUntil(() => ServiceLocator.Available<CameraManager>());
			switcher.Start();
			isReady = true;
			onReady?.Invoke(this); // raise event
		}

		void Update()
		{
			if (!isReady) return;
			if (!owner) return; // return if the controller has no owner (even momentarily)

			switcher.Update();
			firing.Update();
			memory.Update();
		}

		void OnDestroy()
		{
			switcher.OnDestroy();
			firing.OnDestroy();
			memory.OnDestroy();
		}

	}
}
