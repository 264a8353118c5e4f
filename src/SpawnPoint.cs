using System.Collections.Generic;
using UnityEngine;

namespace quicken
{
	/// <summary>
	/// Spawns critters from a prefab, keeping at most population alive at once, until reserves are
	/// spent.
	/// </summary>
	public class SpawnPoint : MonoBehaviour
	{
		public static event System.Action<SpawnPoint> onSpawn;
		public static event System.Action<SpawnPoint> onOutOfReserves;	// Wave is over when out of reserves
		public static event System.Action<SpawnPoint> onFinished;		// All reserves and all clients are gone

		// How many seconds we wait before we can spawn a new one.
		[SerializeField] private int cooldown = 3;

		// How many clients we have at the same moment.
		[SerializeField] private int population = 1;

		// How many critters we spawn in total.
		[SerializeField] private int reserves = 1;

		[Space]
		[SerializeField] private int requiredSpaceRadius = 1;
		[SerializeField] private bool projectOnGround = true;
		[SerializeField] private float offsetFromGround = 0.2f;

		[Space]
		[SerializeField] private int delay;
		[SerializeField] private bool debug;

		[SerializeField] private GameObject prefab;
		[SerializeField] private GameObject vfx;

		[Space]
		[SerializeField] private bool destroyClients;

		public int reservesSpent { get; private set; }
		/// <summary>
		/// Can go negative when reserves is zero or less, i.e. infinite mode.
		/// </summary>
		public int remaining => reserves - reservesSpent;
		/// <summary>
		/// With reserves 4 and 1 spent this is 0.25; reserves 0 divides by zero.
		/// </summary>
		public float progress => reservesSpent / (float)reserves;
		public bool isInfinite => reserves <= 0;
		public bool isOutOfReserves => !isInfinite && reservesSpent >= reserves;

		/// <summary>
		/// Requires both the reserves spent and every spawned client destroyed.
		/// </summary>
		public bool isFinished => (isOutOfReserves && clients.Count < 1);

		private HashSet<SpawnPointClient> clients;
		private Timeout delayTimeout, cooldownTimeout;
		private bool isPlaying = true;
		[Space]
		public Sound audio;
		private bool isBlocked;

		public Vector3 GetSpawnPositon()
		{
			var pos = transform.position;

			if (projectOnGround)
			{
				// With no ground within 100 units the spawner's own position is kept.
				if (Physics.Raycast(pos, Vector3.down, out RaycastHit hit, 100,
					CollisionMask.Ground, QueryTriggerInteraction.Ignore))
					pos = hit.point + Vector3.up * offsetFromGround;
			}

			return pos;
		}

		private void OnDrawGizmos()
		{
			if (!this.IsGizmoCamera())
				return;

			var color = isBlocked ? Color.black : Color.yellow;
			Gizmos.matrix = Matrix4x4.identity;
			Gizmos.color = color.Alpha(0.5f);

			var spawnPos = GetSpawnPositon();

			// line from spawner to the floor
			Gizmos.DrawWireCube(transform.position, Vector3.one * 0.5f);
			Gizmos.DrawLine(transform.position, spawnPos);

			// collision shape
			Gizmos.matrix = transform.localToWorldMatrix;
			Gizmos.color = color;

			var localSpawnPos = transform.InverseTransformPoint(spawnPos);
			Gizmos.DrawWireSphere(localSpawnPos, requiredSpaceRadius);
			Gizmos.DrawWireCube(localSpawnPos, Vector3.one * 0.5f);
			Gizmos.DrawRay(localSpawnPos, Vector3.forward);
		}

		private void Awake()
		{
			clients = new HashSet<SpawnPointClient>();

			cooldownTimeout = new Timeout(() => cooldown);
			delayTimeout = new Timeout(() => delay);

			reservesSpent = 0;

			// Enable only in the game scene.
			gameObject.SetActive(AppNavigator.IsActive(SceneID.Game));
		}

		private void OnDestroy()
		{
			// Unsubscribes first so destroying the clients does not call back into this spawner
			// while the set is being iterated.
			foreach (var client in clients)
			{
				client.onDestroyed -= OnClientDestroyed;

				if (destroyClients)
					Destroy(client.gameObject);
			}
		}

		private void Start()
		{
			delayTimeout.Reset();
		}

		private void Update()
		{
			if (!isPlaying)
				return;

			// Spawned all its reserves
			if(!isInfinite && isOutOfReserves)
			{
				// The object is disabled at once, but clients still alive later report through
				// OnClientDestroyed, which can raise onFinished.
				isPlaying = false;
				gameObject.SetActive(false);

				Debug.Log($"{name} is out of reserves.");
				onOutOfReserves?.Invoke(this);
				return;
			}

			//Instantiate monster at the start
			if(delayTimeout.inProgress)
			{
				// Initial delay in seconds runs once, before any cooldown starts.
				delayTimeout.Burn();
				return;
			}

			//Instantiate beetle in terms of cooldown
			if (clients.Count < population)
			{
				// The cooldown only counts down while below the population cap; at the cap it
				// holds its value.
				cooldownTimeout.Burn();

				if (cooldownTimeout.isCompleted)
				{
					//Instantiate only if there is enough space to spawn.
					isBlocked = Physics.CheckSphere(GetSpawnPositon(), requiredSpaceRadius, CollisionMask.Critter);

					if(!isBlocked)
					{
						Spawn();
						reservesSpent++;

						onSpawn?.Invoke(this);
					}

					cooldownTimeout.Reset();
				}
			}
		}

		private void Spawn()
		{
			// Parented to the spawner's parent, not the spawner, so disabling the spawner does not
			// hide its critters.
			var spawned = Instantiate(
							prefab,
							GetSpawnPositon(),
							transform.rotation,
							transform.parent)
							.AddComponent<SpawnPointClient>();

			spawned.SetOwner(this);
			spawned.onDestroyed += OnClientDestroyed;
			clients.Add(spawned);

			Debug.Log($"{name} has spawned {spawned.name}.");

			if (vfx)
				Instantiate(vfx, GetSpawnPositon(), transform.rotation, transform.parent);
		}

		private void OnClientDestroyed(SpawnPointClient client)
		{
			// Unregister
			client.onDestroyed -= OnClientDestroyed;
			clients.Remove(client);

			if (isFinished)
			{
				Debug.Log($"{name} is finished.");
				onFinished?.Invoke(this);
			}
		}

		public void Pause()
		{
			isPlaying = false;
			Debug.Log($"{name} is paused.");
		}

		public void Resume()
		{
			isPlaying = true;
			Debug.Log($"{name} has resumed.");
		}
	}
}
