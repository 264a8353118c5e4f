/*
 * Each physics step casts a ray down onto ground colliders and places a quad just above the hit
 * point as a blob shadow, hiding it when nothing is hit.
 */
using UnityEngine;

namespace quicken
{
	public class BlobShadowCaster : MonoBehaviour
	{
		const float sourcePositionOffset = 0.2f;

		[SerializeField] private int range = 30;

		[SerializeField] private Transform quad;
		[SerializeField] private float offset = 0.02f;
		[SerializeField] private float maxDistance = 10f;

		private void FixedUpdate()
		{
			bool hitting = Physics.Raycast(transform.position + Vector3.up * sourcePositionOffset,
				Vector3.down, out RaycastHit hit,
				range, CollisionMask.Ground, QueryTriggerInteraction.Ignore);

			quad.gameObject.SetActive(hitting);

			// Scale falls linearly with ray length: 5 units with maxDistance 10 gives 0.5, and 10
			// or more gives 0.
			if (hitting)
			{
				// Position
				quad.position = hit.point + hit.normal * offset;
				// Shrink with distance
				quad.localScale = Vector3.one * Mathf.Max(0f, 1f - (hit.distance / maxDistance));
			}
		}
	}
}
