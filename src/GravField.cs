/*
 * Trigger volume that pushes rigidbodies along a direction set in local space. It gives a one-off
 * velocity change on entry and a continuous acceleration while a body stays inside. A body is
 * pushed only if its velocity, measured along the force, falls within a speed range and its
 * direction falls within an angle range. A set that is cleared in Update stops a body from being
 * pushed again before the next Update, even when several of its colliders overlap the field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using static quicken.Extensions;

namespace quicken
{
	public class GravField : MonoBehaviour
	{
		[SerializeField, Space, Header("FORCES")]
		private Vector3 impulse = Vector3.up * 20f;
		
		[SerializeField]
		private Vector3 acceleration = Vector3.up * 10f;
		
		

		[SerializeField]
		private Collider collider;

		[SerializeField, Header("CONDITIONS")]
		private float minTargetSpeed;

		[SerializeField]
		private float maxTargetSpeed = 999f;

		[SerializeField, Range(0, 180)]
		private int minAngle;

		[SerializeField, Range(0, 180)]
		private int maxAngle = 180;

		public Sound bounceAudio;

		public Sound idleAudio;



		private HashSet<Rigidbody> affected;



		public static event Action<GravField> onInit;

		public static event Action<GravField> onBounce; 



		private void OnDrawGizmosSelected()
		{
			if (!IsGizmoCamera(this))
			{
				return;
			}

			var matrix = transform.localToWorldMatrix;
			// The fixed length of 3 shows only the direction, not the strength.
			var direction = acceleration.normalized * 3f;
			var origin = Vector3.zero;
			
			if (collider)
			{
				// Converted to local space because the gizmo matrix is set to the transform's
				// matrix.
				origin = transform.InverseTransformPoint(collider.bounds.center);
			}

			Gizmos.matrix = matrix;
			Gizmos.color = Color.yellow;

			Gizmos.DrawRay(origin, direction);
			Gizmos.DrawWireCube(origin, new Vector3(1, 1, 0));
			Gizmos.DrawWireSphere(origin + direction, 0.1f);
		}

		private void Awake()
		{
			if (!collider)
			{
				collider = GetComponentInChildren<Collider>();
			}

			affected = new HashSet<Rigidbody>();
		}

		private void Start()
		{
			onInit?.Invoke(this);
		}

		private void Update()
		{
			// Clearing here makes the once-only rule apply per frame, so when one frame runs
			// several physics steps, the later steps skip bodies already pushed.
			affected.Clear();
		}



		private void OnTriggerEnter(Collider collider)
		{
			var rigidbody = collider.attachedRigidbody;
			// TransformVector applies the object's rotation and scale, so a scaled field also
			// changes the push strength.
			var force = transform.TransformVector(impulse);
			
			if (CanApply(rigidbody, force))
			{
				rigidbody.AddForce(force, ForceMode.VelocityChange);
				
				onBounce?.Invoke(this);

				affected.Add(rigidbody);
			}
		}

		private void OnTriggerStay(Collider collider)
		{
			var rigidbody = collider.attachedRigidbody;
			var force = transform.TransformVector(acceleration);

			if (CanApply(rigidbody, force))
			{
				rigidbody.AddForce(force, ForceMode.Acceleration);
				
				// onBounce is raised on every accepted stay as well, not only on entry.
				onBounce?.Invoke(this);

				affected.Add(rigidbody);
			}
		}

		

		private bool CanApply(Rigidbody rigidbody, Vector3 force)
		{
			if (!rigidbody)
			{
				return false;
			}

			if (affected.Contains(rigidbody))
			{
				return false;
			}

			// Example: a velocity of (0,-5,0) against a force of (0,20,0) gives speed 5 and angle
			// 180, which passes the defaults of 0..999 and 0..180. A body at rest gives speed 0
			// and, from Unity's zero-vector handling, angle 0.
			var projected = Vector3.Project(rigidbody.velocity, force.normalized);
			var speed = projected.magnitude;
			var angle = Vector3.Angle(rigidbody.velocity.normalized, force.normalized);

			return speed >= minTargetSpeed && speed <= maxTargetSpeed && angle >= minAngle && angle <= maxAngle;
		}
	}
}
