/*
 * Marks a child transform as the camera's follow point and announces its start and destruction
 * through static events.
 */
using System;
using UnityEngine;

namespace quicken
{
	public class CameraFollowTarget : MonoBehaviour
	{
		public static event Action<CameraFollowTarget> onSpawn;
		public static event Action<CameraFollowTarget> onDespawn;

		private void Start()
		{
			onSpawn?.Invoke(this);
		}

		private void OnDestroy()
		{
			onDespawn?.Invoke(this);
		}
	}
}
