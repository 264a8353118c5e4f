/*
 * Visual piece tied to one Weakspot. It stays kinematic and non-colliding, and shakes on each hit
 * of its spot. When that spot breaks, it becomes a physics body flung away from the blast, then
 * destroys itself once its despawn timeout completes.
 */
using UnityEngine;
using DG.Tweening;

#pragma warning disable CS0649
namespace quicken
{
	public class WeakspotPart : MonoBehaviour
	{
		[SerializeField]
		private Weakspot weakspot;

		[SerializeField]
		private float punchAmount = 0.2f;

		[SerializeField]
		private float punchDuration = 0.5f;

		[SerializeField]
		private float explostionForce = 100f;

		[SerializeField]
		private float despawnAfter = 10f;



		private Rigidbody rigidbody;

		private Timeout despawnTimeout;

		private bool isBroken;



		private void Awake()
		{
			rigidbody = GetComponent<Rigidbody>();

			// Starts frozen and non-colliding, so it stays in place with its parent until the
			// break.
			rigidbody.isKinematic = true;
			rigidbody.detectCollisions = false;

			despawnTimeout = new Timeout(() => despawnAfter);
			// This reset is done again on break, so the countdown that matters starts at the
			// break.
			despawnTimeout.Reset();
		}

		private void OnEnable()
		{
			Weakspot.onHit += OnHit;
			Weakspot.onBreak += OnBreak;
		}

		private void OnDisable()
		{
			Weakspot.onHit -= OnHit;
			Weakspot.onBreak -= OnBreak;
		}



		private void Update()
		{
			if (isBroken)
			{
				despawnTimeout.Burn();

				if (despawnTimeout.isCompleted)
				{
					Destroy(gameObject);
				}
			}
		}


		
		private void OnHit(Weakspot spot, BlastEvent blast)
		{
			// The events are static, so each part filters for its own spot.
			if (!isBroken && spot == weakspot)
			{
				// Completing the previous punch first returns the part to its rest position, so
				// repeated hits do not make it drift.
				transform.DOKill(complete: true);
				transform.DOPunchPosition(Vector3.one * punchAmount, punchDuration);
			}
		}

		private void OnBreak(Weakspot spot, BlastEvent blast)
		{
			if (spot == weakspot)
			{
				rigidbody.isKinematic = false;
				rigidbody.detectCollisions = true;

				// Slerp at 0.6 bends a random direction toward up, giving a mostly upward velocity
				// change of explostionForce. Applying it at the blast epicenter also adds spin.
				var force = Vector3.Slerp(Random.onUnitSphere, Vector3.up, 0.6f) * explostionForce;

				rigidbody.AddForceAtPosition(force, blast.epicenter, ForceMode.VelocityChange);

				despawnTimeout.Reset();

				isBroken = true;
			}
		}
	}
}
