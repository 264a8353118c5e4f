/*
 * Sensor that triggers when any encounter begins or finishes, whichever its filter selects.
 */
using UnityEngine;

namespace quicken
{
	public class EncounterSensor : ASensorBase
	{
		public enum EncounterEvent
		{
			Begin,
			Finished,
		}

		[SerializeField] private EncounterEvent filter;

		private void OnEnable()
		{
			Encounter.onBegin += OnBegin;
			Encounter.onFinished += OnFinished;
		}

		private void OnDisable()
		{
			Encounter.onBegin -= OnBegin;
			Encounter.onFinished -= OnFinished;
		}

		private void OnBegin(Encounter obj)
		{
			if(filter != EncounterEvent.Begin)
				return;

			// A non-repeating sensor fires only on the first matching event.
			if (triggerCount > 0 && !canRepeat)
				return;

			InvokeTrigger();
		}

		private void OnFinished(Encounter obj)
		{
			if (filter != EncounterEvent.Finished)
				return;

			if (triggerCount > 0 && !canRepeat)
				return;

			InvokeTrigger();
		}

		private void InvokeTrigger()
		{
			// Honor repeat properties
			if (canRepeat)
			{
				// A repeating sensor skips events that arrive before repeatDelay has elapsed since
				// its last trigger.
				if(repeatTimeout.isCompleted)
					Trigger();
			}
			else
			{
				Trigger();
			}
		}
	}
}
