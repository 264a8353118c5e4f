/*
 * Added to each spawned object by SpawnPoint; reports its destruction so the owner drops it from
 * its clients, and can return to the owner's spawn position.
 */
using System;
using UnityEngine;

namespace quicken
{
	public class SpawnPointClient : MonoBehaviour
	{
		public event Action<SpawnPointClient> onDestroyed;
		public SpawnPoint owner { get; private set; }

		public void SetOwner(SpawnPoint owner)
		{
			this.owner = owner;
		}

		private void OnDestroy()
		{
			onDestroyed?.Invoke(this);
		}

		public void Recall()
		{
			transform.position = owner.GetSpawnPositon();
			transform.rotation = owner.transform.rotation;
		}
	}
}
