/*
 * Asset holding a projectile's tuning: launch, speed limits, gravity, steering, homing, noise,
 * bounce and detonation settings, which Projectile reads every frame and on each collision.
 */
using UnityEngine;

namespace quicken
{
	[CreateAssetMenu]
	public class ProjectileConfig : ScriptableObject
	{
		public GameObject fab = null;

		[Header("Launch")]
		public bool hitscan = false;
		public float faceMovementDirection = 30;

		public Vector3 launchPositionOffset = Vector3.zero;
		public float launchVelocity = 100f;

		public float inheritVelocity = 1f;
		public float minSpeed = 0f;
		public float maxSpeed = 999;
		public float gravity = 45f;

		/// <summary>
		/// Compared with &gt;=, so 0 ends the projectile on its first counted collision.
		/// </summary>
		public int bounceCount = 0;

		public float curveAnglePerSecond = 0f;
		public float curveAcceleration = 0f;
		public float homingAnglePerSecond = 0f;

		public BlastConfig bounceBlast = null;
		public bool detonateOnTriggerRelease = false;
		public bool detonateOnAlternateFire = false;
		public bool detonateOnExcess = false;
		public bool detonateOnMaxDistance = false;

		[Header("Lifespan")]
		public float lifespan = 3f;
		public float maxDistanceFromOrigin = 999;
		public int maxCount = 64;

		[Header("Curve")]
		public float curveRamp = 10f;

		[Header("Homing")]
		public float homingRamp = 10f;
		public float homingConeAngle = 60;
		public float homingRange = 10;

		[Header("Noise")]
		public float noiseRamp = 10f;
		public Vector3 noiseScale = Vector3.one;
		public Vector3 noiseShift = Vector3.zero;
		public Vector3 noiseAcceleration = Vector3.zero;

		[Header("Bounce")]
		public float upwardBounce = 5f;

		[Header("Detonation")]
		public bool detonateOnHit = true;
		public bool detonateOnLifespan = true;
		public bool detonateOnBounceCount = true;

		[Header("Audio")]
		public Sound audio = null;
	}
}
