/*
 * Stands in for a dead critter. When revive is set, it hides the critter and, after reviveAfter
 * seconds counted in its own Update, moves the critter here, reactivates it and destroys itself;
 * otherwise it destroys the critter at once.
 */
using UnityEngine;

namespace quicken
{
	public class Corpse : MonoBehaviour
	{
		[SerializeField] private bool revive;
		[SerializeField] private float reviveAfter = 10f;

		private Critter occupant;
		private Timeout reviveTimeout;

		private void Awake()
		{
			reviveTimeout = new Timeout(() => reviveAfter);
		}

		private void Update()
		{
			if (occupant)
			{
				reviveTimeout.Burn();

				if (reviveTimeout.isCompleted)
				{
					occupant.transform.position = transform.position;
					occupant.Reboot();
					Destroy(gameObject);
				}
			}
		}

		public void Encapsulate(Critter critter)
		{
			transform.SetParent(critter.transform.parent);

			if (revive)
			{
				occupant = critter;
				occupant.Sleep();
				reviveTimeout.Reset();
			}
			else
			{
				critter.Despawn();
			}
		}
	}
}
