/*
 * Trigger volume that broadcasts each staying collider on every physics step. Its damage settings
 * are public fields that onStay handlers can read.
 */
using System;
using UnityEngine;

namespace quicken
{
	public class Killzone : MonoBehaviour
	{
		public int damagePerSecond = 1;
		
		public bool instaGib;



		public static event Action<Killzone, Collider> onStay;



		private void OnTriggerStay(Collider collider)
		{
			onStay?.Invoke(this, collider);
		}
	}
}
