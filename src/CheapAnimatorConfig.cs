/*
 * Shared tuning asset for CheapAnimator: per-axis sway amounts and speeds, plus how fast position
 * and rotation ease toward their targets.
 */
using UnityEngine;

namespace quicken
{
	[CreateAssetMenu]
	public class CheapAnimatorConfig : ScriptableObject
	{
		public float rotationLerp = 10;
		public float bobLerp = 10f;

		public Vector3 bobAmount = new Vector3(0.010f, 0.0075f, 0.005f);
		public Vector3 bobSpeed = new Vector3(2f, 1f, 1.5f);

		public Vector3 rotationAmount = Vector3.one * 5;
		public Vector3 rotationSpeed = Vector3.one;
	}
}
