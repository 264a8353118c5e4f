/*
 * Runs a sequence of child waves once its sensor fires, or right away when no sensor is set. It
 * begins waves one at a time in hierarchy order and advances when the current wave raises its
 * static finished event. After the last wave it raises onFinished and deactivates itself, which
 * also unsubscribes its handlers.
 */
using System;
using UnityEngine;

namespace quicken
{
	public class Encounter : MonoBehaviour
	{
		public static event System.Action<Encounter> onBegin;
		public static event System.Action<Encounter> onFinished;

		public bool victory;

		[SerializeField] private ASensorBase sensor;

		private Wave[] waves;
		private bool isPlaying;
		private int waveIndex;

		private void OnDrawGizmos()
		{
			Gizmos.matrix = transform.localToWorldMatrix;

			Gizmos.color = Color.blue;
			Gizmos.DrawWireCube(Vector3.zero, Vector3.one * 3);

			if(sensor)
			{
				Gizmos.color = sensor.isTriggered ? Color.green : Color.red;
				Gizmos.DrawLine(Vector3.zero, transform.InverseTransformPoint(sensor.transform.position));
			}
		}

		private void Awake()
		{
			// Collected in Awake so the order is fixed before Start may begin the first wave.
			waves = GetComponentsInChildren<Wave>();
		}

		private void Start()
		{
			isPlaying = false;
			waveIndex = 0;

			// Start immediately if there is no sensors
			if(!sensor)
				BeginEncounter();
		}

		private void OnEnable()
		{
			Wave.onFinished += OnWaveFinished;
			ASensorBase.onTrigger += OnSensorTriggered;
		}

		private void OnDisable()
		{
			Wave.onFinished -= OnWaveFinished;
			ASensorBase.onTrigger -= OnSensorTriggered;
		}

		/// <summary>
		/// Every sensor reports through the static event, so only the assigned one starts this
		/// encounter, and only while it is not already playing.
		/// </summary>
		private void OnSensorTriggered(ASensorBase sensor)
		{
			// Start if watched sensor is triggered
			if(!isPlaying && this.sensor == sensor)
				BeginEncounter();
		}

		/// <summary>
		/// Wave.onFinished is static, so only the wave this encounter is playing advances it.
		/// </summary>
		private void OnWaveFinished(Wave obj)
		{
			if(!isPlaying || obj != waves[waveIndex])
				return;

			// With three waves, finishing wave 2 makes waveIndex 3, which equals waves.Length and
			// ends the encounter.
			waveIndex++;

			// Move to next wave if exists
			if(waveIndex < waves.Length)
				BeginWave();
			else
				FinishEncounter();
		}

		private void BeginEncounter()
		{
			Debug.Log($"{name} has begun.");

			isPlaying = true;
			onBegin?.Invoke(this);

			// Start the first wave
			BeginWave();
		}

		private void FinishEncounter()
		{
			Debug.Log($"{name} has finished.");

			onFinished?.Invoke(this);
			gameObject.SetActive(false);
		}

		private void BeginWave()
		{
			Debug.Log($"Wave {waveIndex} of {name} has begun.");
			waves[waveIndex].Begin();
		}
	}
}
