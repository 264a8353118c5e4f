/*
 * Trigger volume that pulls rigidbodies toward its own position, with an impulse on entry and a
 * continuous acceleration while they stay. It can be limited to bodies on the monster layer. On
 * entry, a beam effect is spawned as a child and kept in a dictionary keyed by rigidbody until one
 * of that body's colliders exits. A set cleared in Update stops a body from being pushed twice
 * before the next Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace quicken
{
	public class GravWell : MonoBehaviour
	{
		[SerializeField]
		private bool monstersOnly;
		
		[SerializeField, Header("FORCES")]
		private float impulse = 20f;
		
		[SerializeField]
		private float acceleration = 10f;

		[SerializeField]
		private GameObject linkVFX;



		private Dictionary<Rigidbody, BeamLinkVFX> links;

		private HashSet<Rigidbody> affected;
		


		private void Awake()
		{
			links = new Dictionary<Rigidbody, BeamLinkVFX>();

			affected = new HashSet<Rigidbody>();
		}

		private void Update()
		{
			affected.Clear();
		}



		private void OnTriggerEnter(Collider collider)
		{
			var rigidbody = collider.attachedRigidbody;
			
			if (CanApply(rigidbody))
			{
			    // The direction is recomputed on each call so the pull follows the body. At the
			    // exact center, normalized gives a zero vector and so no force.
			    var direction = transform.position - rigidbody.position;
                var force = impulse * direction.normalized;
				
				rigidbody.AddForce(force, ForceMode.VelocityChange);
				
				// CreateLink ignores bodies that already have a link, so another collider of the
				// same body entering does not add a second beam.
				CreateLink(rigidbody);
				
				affected.Add(rigidbody);
			}
		}

		private void OnTriggerStay(Collider collider)
		{
			var rigidbody = collider.attachedRigidbody;
			
			if (CanApply(rigidbody))
			{
			    var direction = transform.position - rigidbody.position;
                var force = acceleration * direction.normalized;
				
				rigidbody.AddForce(force, ForceMode.Acceleration);
				
				affected.Add(rigidbody);
			}
		}

		private void OnTriggerExit(Collider collider)
		{
			// The exit of any one collider of a body removes its link, even if other colliders of
			// that body are still inside.
			var rigidbody = collider.attachedRigidbody;

			if (rigidbody)
			{
				DestroyLink(rigidbody);
			}
		}

		

		private bool CanApply(Rigidbody rigidbody)
		{
			if (!rigidbody)
			{
				return false;
			}

			if (affected.Contains(rigidbody))
			{
				return false;
			}

			if (!monstersOnly)
			{
				return true;
			}

			// With monstersOnly set, only bodies whose layer is in the Monster mask pass.
			return CollisionMask.Contains(CollisionMask.Monster, rigidbody.gameObject.layer);
		}



		private void CreateLink(Rigidbody rigidbody)
		{
			if (links.ContainsKey(rigidbody))
			{
				return;
			}
			
			// The linkVFX prefab must have a BeamLinkVFX on its root, or SetTarget below fails.
			var link = Instantiate(linkVFX).GetComponent<BeamLinkVFX>();
			
			link.transform.SetParent(transform);
			link.transform.localPosition = Vector3.zero;
			link.transform.localRotation = Quaternion.identity;

			link.SetTarget(rigidbody);
			
			links.Add(rigidbody, link);
		}

		private void DestroyLink(Rigidbody rigidbody)
		{
			if (!links.ContainsKey(rigidbody))
			{
				return;
			}
			
			Destroy(links[rigidbody].gameObject);
			
			links.Remove(rigidbody);
		}
	}
}
