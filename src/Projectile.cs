/*
 * Drives a physics projectile from launch until it is removed. Launch records the origin, stores
 * the controller and configs, adds the instance to a static set for its config, starts the
 * lifespan and bounce timers, applies the launch impulse and enforces the count limit. Each Update
 * burns the timers and checks the lifespan, distance and input end conditions. Each FixedUpdate
 * applies gravity, steering, homing and noise, then clamps the speed and turns toward the motion.
 * Collisions, blasts and hitscan updates from the launching weapon arrive through callbacks.
 * Removal goes through Detonate, which raises one blast, or Despawn, which destroys the object and
 * so unregisters it.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace quicken
{
	public class Projectile : MonoBehaviour
	{
		// -------- public --------

		public static event Action<Projectile> onLaunch;

		public ProjectileConfig projectileConfig = null;


		// --------- lifecycle ---------

		private void Awake()
		{
			rigidbody = GetComponent<Rigidbody>();
			collider = GetComponent<Collider>();
		}

		private void OnDestroy()
		{
			Unregister();
		}

		private void OnEnable()
		{
			WeaponFire.onHitscanUpdate += OnHitscanUpdate;
			BlastEvent.onInvoke += OnBlast;
		}

		private void OnDisable()
		{
			WeaponFire.onHitscanUpdate -= OnHitscanUpdate;
			BlastEvent.onInvoke -= OnBlast;
		}



		// -------- methods --------

		public void Launch(WeaponController controller, ProjectileConfig projectileConfig, BlastConfig blastConfig, Vector3 velocity)
		{
			origin = transform.position;

			this.controller = controller;
			this.projectileConfig = projectileConfig;
			this.blastConfig = blastConfig;

			// Registering before EnforceCount means the count includes this projectile: with
			// maxCount 2 and two live siblings the count is 3, so one projectile of the set is
			// removed.
			Register();
			IgnoreCollisionWithOwner(true);

			lifespan = new Timeout(() => projectileConfig.lifespan);
			lifespan.Reset();
			bounceTimeout = new Timeout(() => 0.02f);
			bounceTimeout.Clear();

			// ForceMode.Impulse divides by the body's mass: a velocity of (0, 0, 100) on a 2 kg
			// body starts it at 50 units per second.
			rigidbody.AddForce(velocity, ForceMode.Impulse);

			EnforceCount();
			onLaunch?.Invoke(this); // raise event
		}

		private void Update()
		{
			lifespan.Burn();
			bounceTimeout.Burn();

			// detonation
			if (lifespan.isCompleted)
			{
				// Detonate and Despawn only queue destruction, so later checks in this Update still
				// run, but a spent projectile does not go off again.
				if (projectileConfig.detonateOnLifespan) Detonate(); else Despawn();
			}
			if (Vector3.Distance(origin, transform.position) > projectileConfig.maxDistanceFromOrigin)
			{
				if (projectileConfig.detonateOnMaxDistance) Detonate(); else Despawn();
			}
			// Reads the shared player input state each frame, so a projectile with this flag
			// detonates as soon as shoot is not held.
			if (projectileConfig.detonateOnTriggerRelease && !input.shoot)
			{
				Detonate();
			}
			if (projectileConfig.detonateOnAlternateFire && input.alt)
			{
				Detonate();
			}
		}

		FPSInputState input { get => ServiceLocator.Get<PlayerInputProvider>().state; }



		private void FixedUpdate()
		{
			Gravity();
			CurveDirection();
			CurveForce();
			HomingForce();
			Noise();
			ClampSpeed();
			TrackMovementDirection();
		}

		void Noise()
		{
			if (projectileConfig.noiseScale == Vector3.zero || projectileConfig.noiseAcceleration == Vector3.zero) return;

			var s = projectileConfig.noiseScale;
			// Each axis samples Perlin noise at position times scale and at time times shift.
			// Subtracting 0.5 centres the sample so the push can go either way, and
			// noiseAcceleration then scales each axis.
			var n = Vector3.Scale(new Vector3
			{
				x = Mathf.PerlinNoise((transform.position.x * s.x), (Time.time * projectileConfig.noiseShift.x)) - 0.5f,
				y = Mathf.PerlinNoise((transform.position.y * s.y), (Time.time * projectileConfig.noiseShift.y)) - 0.5f,
				z = Mathf.PerlinNoise((transform.position.z * s.z), (Time.time * projectileConfig.noiseShift.z)) - 0.5f
			}, projectileConfig.noiseAcceleration);
			n *= Ramp(projectileConfig.noiseRamp);

			rigidbody.AddForce(n, ForceMode.Acceleration);
		}



		private void OnCollisionEnter(Collision collision)
		{
			UpwardBounce(collision);

			// A collision only counts as a bounce once the 0.02 s window has completed, and
			// counting restarts the window. Contacts arriving just after a counted bounce
			// therefore do not add to the count.
			if (bounceTimeout.isCompleted)
			{
				bounces++;
				bounceTimeout.Reset();

				// detonation
				if (bounces >= projectileConfig.bounceCount)
				{
					// With bounceCount 0 the first counted collision ends the projectile; with 2,
					// the first bounce raises the bounce blast and the second ends it.
					if (projectileConfig.detonateOnBounceCount) Detonate(); else Despawn();
				}
				else
				{
					BounceBlast();
				}
				// Detonate returns early once spent, so this adds no second blast after a
				// bounce-count detonation. A hit only counts when the other object has an
				// FPSController.
				if (projectileConfig.detonateOnHit)
				{
					if (collision.gameObject.GetComponent<FPSController>()) Detonate();
				}

			}
		}

		private void OnHitscanUpdate(WeaponFire obj)
		{
			// projectiles are adjusted every tick by hitscan data so that they "always" lead the hitscan ray
			// however projectiles are still sometimes off sync...
			if (controller == obj.controller)
			{
				// Only the weapon that launched this projectile updates its steering target;
				// lookaheadTarget stays Vector3.zero until the first update arrives.
				hitray = obj.ray;
				hitinfo = obj.hitinfo;
				lookaheadTarget = obj.lookaheadTarget;
			}
		}

		private void OnBlast(BlastEvent blast)
		{
			// projectiles are effected by blasts
			// after a projectile is manipulated by blast/wind we cease to track it
			if (blast.ApplyImpulse(rigidbody, blast.epicenter, blast.direction))
			{
				// A wild projectile no longer ignores its owner, homes on any critter and counts
				// as hero-caused.
				isWild = true;
				IgnoreCollisionWithOwner(false);
			}
		}

		void Gravity()
		{
			rigidbody.AddForce(Vector3.down * projectileConfig.gravity, ForceMode.Force);
		}

		void UpwardBounce(Collision collision)
		{
			if (projectileConfig.upwardBounce <= 0f) return;

			var contact = collision.GetContact(0);
			var v = rigidbody.velocity;
			// A floor faces up: its normal is within 80 degrees of straight up, so walls are not
			// floors.
			var floor = Vector3.Angle(contact.normal, Vector3.up) <= 80f;
			// Example with upwardBounce 5: hitting a floor at velocity (3, -4, 0) gives (3, 5, 0).
			// A wall whose normal is more than 80 degrees from up leaves the velocity as it is.
			if (floor && v.y < projectileConfig.upwardBounce)
			{
				float upwardBounceVelocity = Mathf.Max(v.y, projectileConfig.upwardBounce);
				var upward = Vector3.up * upwardBounceVelocity;
				var flat = new Vector3(v.x, 0f, v.z);
				rigidbody.velocity = flat + upward;
			}
		}

		void CurveDirection()
		{
			if (projectileConfig.curveAnglePerSecond == 0f) return;

			// https://forum.unity.com/threads/is-there-a-rotatetowards-equivalent-for-vector3.525925/#post-3748605

			var difference = lookaheadTarget - transform.position;
			var to = difference.normalized;// aka "rotateTo"
			var v = rigidbody.velocity;
			var from = v.normalized;// aka "rotateFrom"
			var speed = rigidbody.velocity.magnitude;
			// The slerp fraction is curveAnglePerSecond times the ramp times the step time, so it
			// is a blend amount rather than an angle. Speed is kept and only the direction
			// changes.
			from = Vector3.Slerp(from, to, projectileConfig.curveAnglePerSecond * Ramp(projectileConfig.curveRamp) * Time.deltaTime);
			rigidbody.velocity = from * speed;
		}

		void CurveForce()
		{
			if (projectileConfig.curveAcceleration == 0f) return;

			var difference = lookaheadTarget - transform.position;
			var d = difference.normalized;
			rigidbody.AddForce(d * projectileConfig.curveAcceleration * Ramp(projectileConfig.curveRamp), ForceMode.Acceleration);
		}

		void HomingForce()
		{
			if (projectileConfig.homingAnglePerSecond <= 0f) return;

			// Wild projectiles look for any critter, a hero's projectiles look for monsters, and
			// all others look for the hero.
			var targetMask = isWild ? CollisionMask.Critter : (controller.owner.isHero) ? CollisionMask.Monster : CollisionMask.Hero;
			var target = ServiceLocator.Get<CritterManager>().Find((o) =>
			{
				var delta = (o.transform.position - this.transform.position);
				var distance = delta.magnitude;
				var direction = delta.normalized;
				return CollisionMask.Contains(targetMask, o.gameObject.layer)
					&& distance < projectileConfig.homingRange
					&& Vector3.Angle(direction, this.transform.forward) < projectileConfig.homingConeAngle
				;
			});
			if (!target) return;

			var difference = target.fps.centerOfMass - transform.position;
			var to = difference.normalized;
			var v = rigidbody.velocity;
			var from = v.normalized;
			var speed = rigidbody.velocity.magnitude;
			from = Vector3.Slerp(from, to, projectileConfig.homingAnglePerSecond * Ramp(projectileConfig.homingRamp) * Time.deltaTime);
			rigidbody.velocity = from * speed;
		}

		void ClampSpeed()
		{
			// maxSpeed is capped at 999 and minSpeed floored at 0. A zero velocity stays zero,
			// even when minSpeed is above 0, because its normalized vector is zero.
			float max = Mathf.Min(projectileConfig.maxSpeed, 999f);
			float min = Mathf.Max(projectileConfig.minSpeed, 0f);
			Vector3 v = rigidbody.velocity;
			float speed = Mathf.Clamp(v.magnitude, min, max);
			rigidbody.velocity = v.normalized * speed;
		}

		void TrackMovementDirection()
		{
			if (rigidbody.velocity != Vector3.zero)
			{
				// With faceMovementDirection 30 and a 0.02 s step, forward moves 60% of the way
				// toward the motion direction each step.
				transform.forward = Vector3.Slerp(transform.forward, rigidbody.velocity.normalized, Time.deltaTime * projectileConfig.faceMovementDirection);
			}
		}




		void BounceBlast()
		{
			if (projectileConfig.bounceBlast)
			{
				new BlastEvent(
					projectileConfig.bounceBlast,
					transform.position,
					transform.forward,
					causedByHero: causedByHero
				).Invoke();
			}
		}

		void Detonate()
		{
			// The spent flag limits Detonate to one blast, however many end conditions fire in the
			// same frame.
			if (spent) return;
			spent = true;
			new BlastEvent(
				blastConfig,
				transform.position,
				transform.forward,
				causedByHero: causedByHero
			).Invoke();

			Despawn();
		}

		void Despawn()
		{
			Destroy(gameObject);
		}






		/// <summary>
		/// A wild projectile always counts as hero-caused. Otherwise the owner decides, and without
		/// a controller the value is false.
		/// </summary>
		bool causedByHero { get => (!isWild) ? (controller?.owner.isHero) ?? false : true; }

		float Ramp(float distance)
		{
			if (distance <= 0f) return 1f;

			var d = Vector3.Distance(transform.position, origin);
			var t = Mathf.InverseLerp(0, distance, d);
			// Ease.InExpo keeps the factor tiny until the ramp distance is near. With a ramp of 10
			// and 5 units travelled, t is 0.5 and the factor is 2^-5, about 0.03; beyond the ramp
			// distance it stays 1.
			return DOVirtual.EasedValue(0f, 1f, t, Ease.InExpo);
		}


		void IgnoreCollisionWithOwner(bool ignore)
		{
			if (controller?.owner)
			{
				Physics.IgnoreCollision(controller.owner.fps.capsule, collider, ignore);
			}
		}

		void EnforceCount()
		{
			// Over the limit, the siblings are sorted by remaining lifespan and the one closest to
			// expiry is detonated or despawned.
			if (GetCount() > projectileConfig.maxCount)
			{
				var siblings = new List<Projectile>(GetSiblings());
				siblings.Sort((a, b) => a.lifespan.remaining.CompareTo(b.lifespan.remaining));
				var first = siblings[0];
				if (projectileConfig.detonateOnExcess) first.Detonate();
				else first.Despawn();
			}
		}

		int GetCount()
		{
			EnsureCollection();
			return instances[projectileConfig].Count;
		}

		HashSet<Projectile> GetSiblings()
		{
			EnsureCollection();
			return instances[projectileConfig];
		}

		void Register()
		{
			EnsureCollection();
			instances[projectileConfig].Add(this);
		}

		void Unregister()
		{
			if (instances.ContainsKey(projectileConfig))
			{
				instances[projectileConfig].Remove(this);
			}
		}

		void EnsureCollection()
		{
			if (!instances.ContainsKey(projectileConfig))
			{
				instances.Add(projectileConfig, new HashSet<Projectile>());
			}
		}





		/// <summary>
		/// Static and shared by every Projectile: one set of live projectiles per config asset,
		/// used by the count limit.
		/// </summary>
		private static Dictionary<ProjectileConfig, HashSet<Projectile>> instances = new Dictionary<ProjectileConfig, HashSet<Projectile>>();

		private Rigidbody rigidbody = null;
		private Collider collider = null;
		private WeaponController controller = null;
		private BlastConfig blastConfig = null;
		private Timeout lifespan = null;

		private Timeout bounceTimeout = null;
		private int bounces = 0;
		private bool spent = false;

		private Ray hitray = default;
		private RaycastHit hitinfo = default;

		private Vector3 lookaheadTarget = default;
		private Vector3 origin = default;

		[SerializeField]
		private bool isWild = false;





	}
}
