/*
 * Base component for objects driven by sensors. While enabled, it listens to the static trigger
 * and sleep events that sensors raise and passes each one to subclass handlers. Subclasses can
 * then combine the states of their own listed sensors using All or Any logic.
 */
using UnityEngine;

#pragma warning disable CS0649
namespace quicken
{
	public abstract class ASensorProcessor : MonoBehaviour
	{
		[SerializeField]
		protected ASensorBase.CombineLogic sensorLogic;

		[SerializeField]
		protected ASensorBase[] sensors = new ASensorBase[0];



		private void OnEnable()
		{
			// The events are static, so handlers receive any sensor that raises them, not only the
			// entries of sensors.
			ASensorBase.onTrigger += OnTrigger;
			ASensorBase.onSleep += OnSleep;
		}

		private void OnDisable()
		{
			ASensorBase.onTrigger -= OnTrigger;
			ASensorBase.onSleep -= OnSleep;
		}

		

		protected abstract void OnTrigger(ASensorBase sensor);

		protected abstract void OnSleep(ASensorBase sensor);



		protected bool Evaluate()
		{
			// Any value other than All falls back to Any.
			if (sensorLogic == ASensorBase.CombineLogic.All)
			{
				return Evaluate_All();
			}
			else
			{
				return Evaluate_Any();
			}
		}

		protected bool Evaluate_Any()
		{
			foreach (var sensor in sensors)
			{
				if (sensor.isTriggered)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// With an empty array this returns true, while Evaluate_Any returns false.
		/// </summary>
		protected bool Evaluate_All()
		{
			foreach (var sensor in sensors)
			{
				if (!sensor.isTriggered)
				{
					return false;
				}
			}

			return true;
		}
	}
}
