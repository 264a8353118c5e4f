/*
 * Sets a target game object on, off, or flips it when the listed sensors, combined with the
 * configured logic, evaluate true on a trigger event. Sleep events do not re-evaluate the sensors.
 * They only flip the target, and only when isChangeStatusOnSleepEvent is set.
 */
using UnityEngine;

#pragma warning disable CS0649
namespace quicken
{
	public class ObjectActivator : ASensorProcessor
	{
		public enum Mode
		{
			Activate,
			Deactivate,
			ChangeStatus
		}
		

		[SerializeField]
		private GameObject target;

		[SerializeField]
		private Mode mode;

		[SerializeField]
		private bool isChangeStatusOnSleepEvent;

		


		/// <summary>
		/// activeSelf ignores the parent's state, so a target under an inactive parent still counts
		/// as active here.
		/// </summary>
		private bool isActive => target.activeSelf;



		protected override void OnTrigger(ASensorBase sensor)
		{
			// Any sensor trigger re-evaluates all the listed sensors, and a false result leaves
			// the target untouched.
			if (!Evaluate())
			{
				return;
			}
			
			switch (mode)
			{
				case Mode.Activate:
					Activate();
					break;
				case Mode.Deactivate:
					Deactivate();
					break;
				case Mode.ChangeStatus:
					ChangeStatus();
					break;
			}
		}



		private void Activate()
		{
			if (isActive)
			{
				return;
			}
			
			target.SetActive(true);
		}

		private void Deactivate()
		{
			if (!isActive)
			{
				return;
			}

			target.SetActive(false);
		}

		private void ChangeStatus()
		{
			// There is no guard here, so each qualifying trigger flips the target again.
			target.SetActive(!isActive);
		}



		protected override void OnSleep(ASensorBase sensor)
		{
			// This flips the target without checking the sensors. In ChangeStatus mode, a trigger
			// followed by its sleep returns the target to its starting state.
			if (isChangeStatusOnSleepEvent)
			{
				ChangeStatus();
			}
		}



		private void OnDrawGizmos()
		{
			if (target)
			{
				Gizmos.color = Color.magenta;
				Gizmos.DrawCube(target.transform.position, Vector3.one * 0.5f);
				Gizmos.DrawLine(transform.position, target.transform.position);

				Gizmos.color = Color.yellow;
				Gizmos.DrawCube(target.transform.position, Vector3.one * 0.5f);
			}

			foreach (var sensor in sensors)
			{
				Gizmos.color = sensor.isTriggered ? Color.green : Color.red;
				Gizmos.DrawLine(transform.position, sensor.transform.position);
			}
		}
	}
}
