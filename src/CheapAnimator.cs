/*
 * Adds an idle sway: each frame it eases local position and rotation toward the pose captured in
 * Start plus a sine wobble tuned by a shared CheapAnimatorConfig.
 */
using UnityEngine;

namespace quicken
{
	public class CheapAnimator : MonoBehaviour
	{
		public CheapAnimatorConfig config;
		private TransformState originalState;
		private Vector3 perlinOffset;

		private void Start()
		{
			originalState = new TransformState(transform, true);
			// A random phase per instance keeps animators that share a config out of step.
			perlinOffset = Random.insideUnitSphere * 1000;
		}

		private void Update()
		{
			Position();
			Rotation();
		}

		void Position()
		{
			var perlin = new Vector3(
				Mathf.Sin(perlinOffset.x + Time.time * config.bobSpeed.x),
				Mathf.Sin(perlinOffset.y + Time.time * config.bobSpeed.y),
				Mathf.Sin(perlinOffset.z + Time.time * config.bobSpeed.z)
				);

			// Sine lies in -1..1, so after this shift each axis spans -1.5..0.5 before scaling by
			// bobAmount.
			perlin -= Vector3.one * 0.5f;
			perlin = Vector3.Scale(perlin, config.bobAmount);

			// Lerping by deltaTime times bobLerp closes a fixed share of the gap each frame; 10 at
			// 60 fps moves about a sixth of the way.
			transform.localPosition = Vector3.Lerp(transform.localPosition,
													originalState.position + perlin,
													Time.deltaTime * config.bobLerp);
		}

		void Rotation()
		{
			var perlin = new Vector3(
				Mathf.Sin(perlinOffset.x + Time.time * config.rotationSpeed.x),
				Mathf.Sin(perlinOffset.y + Time.time * config.rotationSpeed.y),
				Mathf.Sin(perlinOffset.z + Time.time * config.rotationSpeed.z)
				);

			perlin -= Vector3.one * 0.5f;
			perlin = Vector3.Scale(perlin, config.rotationAmount);
			var targetRotation = Quaternion.Euler(originalState.rotation + perlin);

			transform.localRotation = Quaternion.Slerp(transform.localRotation,
														targetRotation,
														Time.deltaTime * config.rotationLerp);
		}
	}
}
