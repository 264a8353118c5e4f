/*
 * Launches an FPS controller that touches it, through either a collision or a trigger, to a fixed
 * jump height and resets its jump counters. Contacts are ignored while the activation timeout or
 * the cooldown after a launch is in progress, and Update burns down both timeouts. Objects without
 * an FPSController are ignored and do not start the cooldown.
 */
using System;
using UnityEngine;

namespace quicken
{
	public class Trampouline : MonoBehaviour
	{
		[SerializeField]
		private float jumpHeight = 5f;
		
		[SerializeField]
		private float activationDelay;

		[SerializeField]
		private float cooldonw = 0.2f;

		private Timeout activationTimeout;

		private Timeout cooldownTimeout;

		public Sound audio;



		public static event Action<Trampouline> onJump;



		private void Start()
		{
			cooldownTimeout = new Timeout(() => cooldonw);
			activationTimeout = new Timeout(() => activationDelay);
			
			activationTimeout.Reset();
		}

		private void Update()
		{
			activationTimeout.Burn();
			cooldownTimeout.Burn();
		}


		
		private void OnCollisionEnter(Collision collision)
		{
			if (activationTimeout.inProgress)
			{
				return;
			}

			if (cooldownTimeout.inProgress)
			{
				return;
			}
			
			// GetComponent searches only the touched object, so a controller on a parent object is
			// not found.
			Jump(collision.gameObject.GetComponent<FPSController>());
		}

		private void OnTriggerEnter(Collider collider)
		{
			if (activationTimeout.inProgress)
			{
				return;
			}
			
			if (cooldownTimeout.inProgress)
			{
				return;
			}

			Jump(collider.gameObject.GetComponent<FPSController>());
		}

		

		/// <summary>
		/// Only a real launch restarts the cooldown and raises onJump.
		/// </summary>
		private void Jump(FPSController controller)
		{
			if (controller)
			{
				controller.Jump(jumpHeight, FPSController.JumpType.TrampoulineJump);
				controller.ResetJumpCounters();
				
				cooldownTimeout.Reset();

				onJump?.Invoke(this);
			}
		}
	}
}
