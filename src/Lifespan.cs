/*
 * Destroys its own game object once a timeout, built from lifespan and reset in Start, completes
 * while being burned down in Update.
 */
using UnityEngine;

namespace quicken
{
	public class Lifespan : MonoBehaviour
	{
		[SerializeField]
		private float lifespan = 3f;

		private Timeout lifespanTimeout;



		private void Awake()
		{
			lifespanTimeout = new Timeout(() => lifespan);
		}

		private void Start()
		{
			lifespanTimeout.Reset();
		}

		private void Update()
		{
			lifespanTimeout.Burn();

			if (lifespanTimeout.isCompleted)
			{
				Despawn();
			}
		}



		private void Despawn()
		{
			Destroy(gameObject);
		}
	}
}
