using UnityEngine;

namespace quicken
{
	/// <summary>
	/// A sensor that fires when a matching critter enters or stays in its trigger collider, or when
	/// a blast reaches it.
	/// </summary>
	public class AreaSensor : ASensorBase
	{
		public enum Filter
		{
			Hero,
			Monster,
			Critter,
			Blast,
		}

		[SerializeField] private Filter filter;

		private Collider sensorCollider;

		private void OnDrawGizmos()
		{
			// We use local matrix so it draws sphere per trigger volume
			// It' a better representation of awake energy
			Gizmos.matrix = transform.localToWorldMatrix;
			Gizmos.color = isTriggered ? Color.green : Color.red;
			Gizmos.DrawSphere(Vector3.zero, 0.5f);

			if(sensorCollider)
			{
				Gizmos.matrix = Matrix4x4.identity;
				var b = sensorCollider.bounds;
				Gizmos.DrawWireCube(b.center, b.size);
			}
		}

		private void OnEnable()
		{
			BlastEvent.onInvoke += OnBlast;
		}

		private void OnDisable()
		{
			BlastEvent.onInvoke -= OnBlast;
		}

		protected override void Init()
		{
			sensorCollider = GetComponent<Collider>();
			// Forced to trigger so the volume reports overlaps instead of blocking movement;
			// requires a Collider on the same object.
			sensorCollider.isTrigger = true;
		}

		private void OnBlast(BlastEvent blast)
		{
			if(Evaluate(blast))
				Trigger();
		}

		private void OnTriggerEnter(Collider collider)
		{
			// Honor repeat properties
			if(canRepeat)
			{
				// With repeat on, re-entry is ignored until the repeat delay has run out since the
				// last trigger.
				if(triggerCount > 0 && !repeatTimeout.isCompleted)
					return;
			}
			else
			{
				if(triggerCount > 0)
					return;
			}

			// Detect!
			if(Evaluate(collider))
				Trigger();
		}

		private void OnTriggerStay(Collider collider)
		{
			if(!canRepeat)
				return;

			// Repeat should make sure to keep invoking while staying inside the trigger volume.
			if (repeatDelay <= 0)
			{
				// No delay
				if(Evaluate(collider))
					Trigger();
			}
			else
			{
				// Will use delay
				if(Evaluate(collider))
				{
					// Staying inside only re-fires once the repeat timeout completes, so the rate
					// is at most one trigger per repeatDelay seconds.
					if(repeatTimeout.isCompleted)
						Trigger();
				}
			}
		}

		private bool Evaluate(BlastEvent blast)
		{
			if(filter == Filter.Blast)
			{
				if(!blast.HasLOS(sensorCollider))
					return false;

				// A cube whose side is radius times critical, centred on the epicenter; radius 4
				// and critical 0.5 give a 2-unit cube.
				var blastBounds = new Bounds(
					blast.epicenter,
					Vector3.one * blast.config.radius * blast.config.critical);

				return sensorCollider.bounds.Intersects(blastBounds);
			}

			return false;
		}

		private bool Evaluate(Collider collider)
		{
			// Triggers do not respond to trigger events.
			if(collider.isTrigger)
				return false;

			// Searches parents so hits on a child collider of a critter still count.
			var critter = collider.GetComponentInParent<Critter>();

			switch (filter)
			{
				case Filter.Hero:
					return critter && critter.isHero;

				case Filter.Monster:
					return critter && !critter.isHero;

				case Filter.Critter:
					// Uses the implicit Unity object-to-bool conversion: true when a Critter was
					// found.
					return critter;

				default:
					return false;
			}
		}
	}
}
