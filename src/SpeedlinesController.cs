/*
 * Points a speed-line effect along the object's smoothed velocity and fades it in with speed. Each
 * LateUpdate measures velocity from position change, slerps it, rotates toward it, pulls the tube
 * back when travel diverges from the parent's facing, and eases a shader alpha from the speed
 * ratio.
 */
using DG.Tweening;
using UnityEngine;

namespace quicken
{

	public class SpeedlinesController : MonoBehaviour
	{
		[SerializeField] private float speedMin = 10f;
		[SerializeField] private float speedMax = 30f;
		[SerializeField] private float alphaChangeRate = 10f;
		[SerializeField] private float velocityChangeRate = 30f;
		[SerializeField] private float retraction = 1f;
		[SerializeField] private Transform tube;
		[SerializeField] private Ease ease = Ease.InOutSine;

		private MeshRenderer renderer;
		private Vector3 velocity;
		private Vector3 prevPosition;
		private float alpha;
		private Vector3 lerpedVelocity;

		private void Awake()
		{
			renderer = GetComponentInChildren<MeshRenderer>();
		}

		private void LateUpdate()
		{
			Vector3 position = transform.position;
			velocity = (position - prevPosition) / Time.deltaTime;
			prevPosition = position;

			lerpedVelocity = Vector3.Slerp(lerpedVelocity, velocity, Time.deltaTime * velocityChangeRate);

			// LookRotation needs a non-zero vector, so a tiny forward step keeps the current
			// facing.
			if (lerpedVelocity == Vector3.zero)
				lerpedVelocity = transform.forward * 0.01f;

			transform.rotation = Quaternion.LookRotation(lerpedVelocity);

			// Moving straight ahead or straight back gives 1 and no retraction; moving sideways
			// gives 0 and pulls the tube back by the full retraction.
			float moveMatching = Mathf.Abs(Vector3.Dot(transform.parent.forward, transform.forward));
			tube.localPosition = -Vector3.forward * (1f - moveMatching) * retraction;

			float speedRatio = Mathf.InverseLerp(speedMin, speedMax, lerpedVelocity.magnitude);
			float targetAlpha = DOVirtual.EasedValue(0f, 1f, speedRatio, ease);
			alpha = Mathf.Lerp(alpha, targetAlpha, Time.deltaTime * alphaChangeRate);
			renderer.material.SetFloat("_alpha", alpha);
		}
	}
}
