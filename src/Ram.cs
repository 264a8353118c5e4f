/*
 * Raises a ram blast when the owning critter touches a critter of the other side while moving at
 * least minSpeedToTrigger. The blast sits at that critter's point nearest the owner's centre of
 * mass and points along the owner's motion.
 */
using UnityEngine;

namespace quicken
{
	public class Ram : MonoBehaviour
	{
		[SerializeField]
		private float minSpeedToTrigger = 10f;

		[SerializeField]
		private BlastConfig blast = null;

		Critter owner;
		Collider collider;

		void Awake()
		{
			owner = GetComponentInParent<Critter>();
			collider = GetComponent<Collider>();
			collider.isTrigger = true;
		}

		void OnTriggerEnter(Collider other)
		{
			if (owner.fps.velocity.magnitude < minSpeedToTrigger) return;

			var critter = other.GetComponent<Critter>();
			if(!critter)return;

			if(critter.isHero == owner.isHero)return;

			var p = critter.fps.ClosestPoint(owner.fps.centerOfMass);

			new BlastEvent(blast, p, owner.fps.velocity.normalized, owner.isHero).Invoke();
		}
	}
}
