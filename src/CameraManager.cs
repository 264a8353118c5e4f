/*
 * Drives the Cinemachine virtual camera: it follows the hero's CameraFollowTarget, and each
 * LateUpdate eases field of view, dutch roll and noise toward targets derived from camera speed,
 * hero state and config. Critter events choose the follow target, and losing the hero parks the
 * camera on a spare transform at the last follow pose. FieldOfView measures the velocity that
 * Noise reuses, so the call order in LateUpdate matters.
 */
using Cinemachine;
using DG.Tweening;
using UnityEngine;

namespace quicken
{
	public class CameraManager : MonoBehaviour, IService
	{
		public Camera herocam;

		[SerializeField] private CinemachineVirtualCamera virtualCamera;
		[SerializeField] private CameraConfig config;

		private Vector3 velocity;
		private Vector3 prevPosition;
		private Critter hero;
		/// <summary>
		/// Scene object created in Awake that becomes the Follow target when the hero goes away, so
		/// the camera holds still instead of losing its target.
		/// </summary>
		private Transform nullTarget;
		private CinemachineBasicMultiChannelPerlin noise;

		private void Awake()
		{
			nullTarget = new GameObject("VCam Null Target").transform;
			noise = virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
		}

		private void OnEnable()
		{
			Critter.onControllerChanged += OnControllerChanged;
			Critter.onDespawn += OnDespawn;
			FPSController.onSprintEnter += OnSprintEnter;
			FPSController.onSprintExit += OnSprintExit;
		}

		private void OnDisable()
		{
			Critter.onControllerChanged -= OnControllerChanged;
			Critter.onDespawn -= OnDespawn;
			FPSController.onSprintEnter -= OnSprintEnter;
			FPSController.onSprintExit -= OnSprintExit;
		}

		private void Start()
		{
			ServiceLocator.Register(this);
		}

		private void OnDestroy()
		{
			if (ServiceLocator.Available<CameraManager>())
				ServiceLocator.Unregister<CameraManager>();
		}

		private void OnControllerChanged(Critter obj)
		{
			if (obj.isHero)
			{
				hero = obj;
				SetVirtualTarget(obj);
			}
			else
			{
				// Only a critter that was the hero and just lost human control releases the
				// camera; control changes on other critters leave it alone.
				if (obj == hero)
					ClearVirtualTarget();
			}
		}

		private void OnDespawn(Critter obj)
		{
			if (hero == obj)
				ClearVirtualTarget();
		}



		private void OnSprintEnter(FPSController obj)
		{
			noise.m_FrequencyGain = 10f;
		}

		private void OnSprintExit(FPSController obj)
		{
			noise.m_FrequencyGain = 0.3f;
		}

		private void SetVirtualTarget(Critter obj)
		{
			Transform target = obj.GetComponentInChildren<CameraFollowTarget>().transform;
			virtualCamera.Follow = target;
		}

		private void ClearVirtualTarget()
		{
			if (nullTarget)
			{
				// Copying the last follow pose keeps the parked camera from jumping.
				nullTarget.position = virtualCamera.Follow.position;
				nullTarget.rotation = virtualCamera.Follow.rotation;
			}

			hero = null;
			virtualCamera.Follow = nullTarget;
		}


		private void LateUpdate()
		{
			FieldOfView();
			Dutch();
			Noise();
		}

		/// <summary>
		/// Makes FOV wider when moving faster. Not realistic since focal lenght cannot change,
		/// But it is a good enough way to distinguish between walking and sprinting when time is not being used.
		/// </summary>
		private void FieldOfView()
		{
			Vector3 position = virtualCamera.transform.position;
			velocity = (position - prevPosition) / Time.deltaTime;
			prevPosition = position;

			// Only speed along this manager's forward axis counts. With thresholds 8 and 20, a
			// forward speed of 14 gives speedRatio 0.5, so the fov grows by 5 of the 10 allowed
			// degrees.
			Vector3 fwdVel = Vector3.Project(velocity, transform.forward);
			float speedRatio = Mathf.InverseLerp(
				config.fieldOfViewSpeedThresholdMin,
				config.fieldOfViewSpeedThresholdMax,
				fwdVel.magnitude
			);

			// Lerp clamps this ratio to 0–1 across fieldOfViewMin..Max. With the defaults, 0.5
			// gives a 90 degree base, or 95 with the speed example above.
			float userRation = ServiceLocator.Get<UserSettings>().fov;

			float fov =
				Mathf.Lerp(config.fieldOfViewMin, config.fieldOfViewMax, userRation) +
				Mathf.Lerp(0f, config.fieldOfViewMaxGrow, speedRatio);

			virtualCamera.m_Lens.FieldOfView = DOVirtual.EasedValue(
				virtualCamera.m_Lens.FieldOfView,
				fov,
				Time.deltaTime * config.fieldOfViewChangeRate,
				config.fieldOfViewChangeEase
			);
		}

		/// <summary>
		/// Change dutch angle by turned inputs
		/// </summary>
		private void Dutch()
		{
			if (hero)
			{
				virtualCamera.m_Lens.Dutch = DOVirtual.EasedValue(
					virtualCamera.m_Lens.Dutch,
					GetDutch(),
					Time.deltaTime * config.dutchChangeRate,
					config.dutchChangeEase
				);
			}
		}

		private float GetDutch()
		{
			// Sum of three roll sources in degrees; mouse look counts only while sprinting. With
			// the defaults, sprinting along a wall on the left with strafe 1 and look x 0.5 gives
			// wallrun -12, mouse -0.5 and strafe -6, for a total of -18.5.
			float wallrunDutch = (hero.fps.isWallrunning ? (hero.fps.isWallNearbyOnLeft ? -1 : 1) : 0) * config.dutchWallrun;
			float mouseDutch = (hero.fps.isSprinting ? 1 : 0) * -hero.input.lookAxis.x * config.dutchLook;
			float strafeDutch = -hero.input.strafe * (hero.fps.isSprinting ? config.dutchSprint : config.dutchWalk);

			return mouseDutch + strafeDutch + wallrunDutch;
		}

		/// <summary>
		/// Add some perlin noise to the camera and change intensity in accordance with velocity.
		/// </summary>
		private void Noise()
		{
			float velocityMagnitude = velocity.magnitude;
			// Uses the full velocity magnitude from FieldOfView, not just the forward part. Below
			// noiseMin.threshold the min preset applies, and above noiseMax.threshold the max
			// preset applies.
			float velocityRatio = Mathf.InverseLerp(config.noiseMin.threshold, config.noiseMax.threshold, velocityMagnitude);

			float frequency = Mathf.Lerp(config.noiseMin.frequency, config.noiseMax.frequency, velocityRatio);
			float amplitude = Mathf.Lerp(config.noiseMin.amplitude, config.noiseMax.amplitude, velocityRatio);

			noise.m_FrequencyGain = Mathf.Lerp(noise.m_FrequencyGain, frequency, Time.deltaTime * config.noiseChangeRate);
			noise.m_AmplitudeGain = Mathf.Lerp(noise.m_AmplitudeGain, amplitude, Time.deltaTime * config.noiseChangeRate);
		}
	}
}
