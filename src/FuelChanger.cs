/*
 * Changes the hero's fuel by a set amount whenever its assigned sensor triggers, and draws a gizmo
 * line to that sensor colored by its state.
 */
using UnityEngine;

namespace quicken
{
	public class FuelChanger : MonoBehaviour
	{
		/// <summary>
		/// Looked up through the service locator on every access.
		/// </summary>
		private FPSController target => ServiceLocator.Get<CritterManager>().hero.fps;

		[SerializeField] private ASensorBase sensor;
		public float fuelChangeAmount = 1f;

		private bool isActive;

		private void OnDrawGizmos()
		{
			Gizmos.matrix = transform.localToWorldMatrix;

			Gizmos.color = Color.blue;
			Gizmos.DrawWireCube(Vector3.zero, Vector3.one * 3);

			if(sensor)
			{
				Gizmos.color = sensor.isTriggered ? Color.green : Color.red;
				Gizmos.DrawLine(Vector3.zero, transform.InverseTransformPoint(sensor.transform.position));
			}
		}

		private void Start()
		{
			isActive = false;
		}

		private void OnEnable()
		{
			ASensorBase.onTrigger += OnSensorTriggered;
		}

		private void OnDisable()
		{
			ASensorBase.onTrigger -= OnSensorTriggered;
		}

		/// <summary>
		/// isActive is only set false here, so every trigger of the watched sensor applies the
		/// change.
		/// </summary>
		private void OnSensorTriggered(ASensorBase sensor)
		{
			// Start if watched sensor is triggered
			if(!isActive && this.sensor == sensor)
				target.ChangeFuel(fuelChangeAmount);
		}
	}
}
