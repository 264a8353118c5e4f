/*
 * Trigger volume that reports each entering collider through a static event, passing itself as the
 * sender.
 */
using System;
using UnityEngine;

namespace quicken
{
	public class Goalzone : MonoBehaviour
	{
		public static event Action<Goalzone, Collider> onEnter;



		private void OnTriggerEnter(Collider collider)
		{
			onEnter?.Invoke(this, collider);
		}
	}
}
