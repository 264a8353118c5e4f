/*
 * Holds tunable values that CameraManager reads each frame to set the virtual camera's field of
 * view, dutch roll and Perlin noise. Noise blends between a low and a high preset by camera speed.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace quicken
{
	[CreateAssetMenu()]
	public class CameraConfig : ScriptableObject
	{
		[Header("FieldOfView")]
		public float fieldOfViewMin = 60f;
		public float fieldOfViewMax = 120f;
		public float fieldOfViewSpeedThresholdMin = 8f;
		public float fieldOfViewSpeedThresholdMax = 20f;
		/// <summary>
		/// Degrees added to the user-chosen base, reached in full once forward speed hits
		/// fieldOfViewSpeedThresholdMax.
		/// </summary>
		public float fieldOfViewMaxGrow = 10f;
		public float fieldOfViewChangeRate = 3f;
		public Ease fieldOfViewChangeEase = Ease.Linear;

		[Header("Dutch")]
		public float dutchLook = 1f;
		public float dutchWalk = 3f;
		public float dutchSprint = 6f;
		public float dutchWallrun = 12f;
		public float dutchChangeRate = 15f;
		public Ease dutchChangeEase = Ease.Linear;

		[Header("Noise")]

		public float noiseChangeRate = 3f;
		public Noise noiseMin = new Noise();
		public Noise noiseMax = new Noise();

		[Serializable] public class Noise
		{
			public float threshold;
			public float amplitude = 0.5f;
			public float frequency = 0.3f;
		}
	}
}
