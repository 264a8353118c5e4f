/*
 * Serializable snapshot of a transform's position, Euler rotation and scale that can be captured
 * and reapplied in either world or local space.
 */
using System;
using UnityEngine;

namespace quicken
{
	[Serializable]
	public struct TransformState
	{
		public Vector3 position;
		public Vector3 rotation;
		public Vector3 scale;

		public TransformState(Transform transform, bool localSpace = false)
		{
			if (localSpace)
			{
				position = transform.localPosition;
				// Rotation is stored as Euler angles, so reading it back may give equivalent but
				// different angle values.
				rotation = transform.localRotation.eulerAngles;
				scale = transform.localScale;
			}
			else
			{
				position = transform.position;
				rotation = transform.rotation.eulerAngles;
				// Scale is always the local scale, because Unity's world scale is only the
				// read-only lossyScale. World mode therefore pairs the world pose with local
				// scale.
				scale = transform.localScale;
			}
		}

		public void Apply(Transform transform, bool localSpace)
		{
			if (localSpace)
			{
				transform.localPosition = position;
				transform.localRotation = Quaternion.Euler(rotation);
				transform.localScale = scale;
			}
			else
			{
				transform.position = position;
				transform.rotation = Quaternion.Euler(rotation);
				transform.localScale = scale;
			}
		}
	}
}
