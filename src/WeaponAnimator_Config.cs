/*
 * Tuning asset for the weapon model's fire punch and movement bob, read by the two animator
 * components.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace quicken
{
	[CreateAssetMenu]
	public class WeaponAnimator_Config : ScriptableObject
	{
		[Serializable]
		public class Fire
		{
			public float duration = 0.3f;
			/// <summary>
			/// Position and rotation offsets of the recoil punch, with rotation in degrees, played
			/// over duration.
			/// </summary>
			public Vector3 punchPosition = new Vector3(0, -0.01f, -0.05f);
			public Vector3 punchRotation = new Vector3(-5, 0, 0f);

		}


		[Serializable]
		public class Bob
		{
			public float bobLerpSpeed = 10;
			public Vector3 bobAmount = new Vector3(0.01f, 0.003f, 0.003f);
			public Vector3 bobSpeed = new Vector3(2, 1, 1.5f);
			public float movementBobAmountEscalation = 5f;
			public float movementBobSpeedEscalation = 5;
			public float movementBobMaxVelocity = 15;
		}

		public Fire fire;
		public Bob bob;
	}
}
