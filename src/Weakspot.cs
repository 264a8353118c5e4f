/*
 * Tracks damage to one breakable part of a Mortal, driven by global blast events. A blast counts
 * only if friendly fire is allowed or the blast comes from the other side, the part is not yet
 * broken, its collider's nearest point lies within the critical radius, and there is line of
 * sight. Each counted blast raises onHit and adds the blast's damage. Reaching hitPoints marks the
 * part as broken and raises onBreak once.
 */
using UnityEngine;
using System;
using DG.Tweening;

#pragma warning disable CS0649
namespace quicken
{
	public class Weakspot : MonoBehaviour
	{
		[SerializeField]
		public float damageMultiplier = 1f;

		[SerializeField]
		public int hitPoints = 5;


		
		public Mortal mortal { get; private set; }

		public bool isBroken { get; private set; }
		
		public static event Action<Weakspot, BlastEvent> onHit;
    	public static event Action<Weakspot, BlastEvent> onBreak;
		


		private Collider collider;

		private int damageSuffered;



		private void Awake()
		{
			mortal = GetComponentInParent<Mortal>();
			
			collider = GetComponentInChildren<Collider>();
		}

		private void OnEnable()
		{
			BlastEvent.onInvoke += OnBlast;
		}

		private void OnDisable()
		{
			BlastEvent.onInvoke -= OnBlast;
		}



		private void OnBlast(BlastEvent blast)
		{
			// Comparing causedByHero with the owner's hero flag skips blasts from the same side.
			if (!blast.config.allowFriendlyFire && blast.causedByHero == mortal.owner.isHero)
			{
				return;
			}

			if (isBroken)
			{
				return;
			}

			Vector3 surfacePosition = collider.ClosestPoint(blast.epicenter);
			float distance = (surfacePosition - blast.epicenter).magnitude;
			// Example: radius 4 and critical 0.5 give a critical radius of 2. It is measured to
			// the collider's closest surface point, not to its center.
			float criticalRadius = blast.config.radius * blast.config.critical;

			if (distance > criticalRadius)
			{
				return;
			}
				
			if (!blast.HasLOS(collider))
			{
				return;
			}

			Debug.Log($"Critical hit on {name} of {mortal.name}");
				
			onHit?.Invoke(this, blast);

			damageSuffered += blast.config.damage;

			// Damage beyond hitPoints is not carried over, and isBroken blocks all later blasts.
			if (damageSuffered >= hitPoints)
			{
				isBroken = true;

				onBreak?.Invoke(this, blast);
			}
		}
	}
}
