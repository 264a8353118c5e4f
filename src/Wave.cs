/*
 * Groups child spawn points into one wave: they are paused in Awake and resumed together by Begin.
 * When a spawn point finishes, the wave checks whether all of its own have, then raises onFinished
 * and deactivates. Progress is recomputed on every spawn as the average of its spawners' progress.
 */
using System;
using UnityEngine;

namespace quicken
{
	public class Wave : MonoBehaviour
	{
		public static event System.Action<Wave> onBegin;
		public static event System.Action<Wave> onFinished;

		public float progress { get; private set; }

		private SpawnPoint[] spawners;

		private void Awake()
		{
			spawners = GetComponentsInChildren<SpawnPoint>();
			PauseAllSpawners();
		}

		public void Begin()
		{
			onBegin?.Invoke(this);
			ResumeAllSpawners();
		}

		private void OnEnable()
		{
			SpawnPoint.onSpawn += OnSpawn;
			SpawnPoint.onFinished += OnSpawnPointFinished;
		}

		private void OnDisable()
		{
			SpawnPoint.onSpawn -= OnSpawn;
			SpawnPoint.onFinished -= OnSpawnPointFinished;
		}

		/// <summary>
		/// Any spawner's spawn triggers a recompute; spawners at 1 of 4 and 2 of 2 give (0.25 + 1)
		/// / 2 = 0.625.
		/// </summary>
		private void OnSpawn(SpawnPoint obj)
		{
			progress = GetProgress();
		}

		/// <summary>
		/// Spawners of any wave raise this event, so only this wave's own spawners are checked.
		/// </summary>
		private void OnSpawnPointFinished(SpawnPoint obj)
		{
			if (AllFinished())
			{
				onFinished?.Invoke(this);
				gameObject.SetActive(false);
			}
		}

		// Wave should stop when all spawns will stop
		private bool AllFinished()
		{
			foreach (var spawner in spawners)
			{
				if (!spawner.isFinished)
					return false;
			}

			return true;
		}

		private float GetProgress()
		{
			var total = 0f;

			foreach (var spawner in spawners)
				total += spawner.progress;

			return total / spawners.Length;
		}

		private void PauseAllSpawners()
		{
			foreach (var spawner in spawners)
			{
				// Doesn't make sense
				if (spawner.isInfinite)
					Debug.LogWarning($"{name} will never end because {spawner} has infinite reserves");

				spawner.Pause();
			}
		}

		private void ResumeAllSpawners()
		{
			foreach (var spawner in spawners)
				spawner.Resume();
		}
	}
}
