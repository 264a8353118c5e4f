/*
 * Base for sensors that raise the static onTrigger and onSleep events, which listeners compare
 * against the sensor they watch. Subclasses detect their condition and call Trigger, which
 * restarts both countdowns. Update then burns the sleep countdown while triggered and calls Sleep
 * when it runs out, and burns the repeat countdown that subclasses check before triggering again.
 */
using System;
using UnityEngine;

namespace quicken
{
	public abstract class ASensorBase : MonoBehaviour
	{
		public enum CombineLogic
		{
			Any,	// ASensorWatcher invokes when any sensor is triggered.
			All,	// ASensorWatcher invokes when all sensors are triggered.
		}

		public static event System.Action<ASensorBase> onTrigger;
		public static event System.Action<ASensorBase> onSleep;

		public bool isTriggered { get; private set; }

		[Tooltip("Minimum time between two invokes. If you set this to 0 it is invoked every frame.")]
		[SerializeField] protected float repeatDelay = 1;
		[SerializeField] protected float sleepAfter = 5;
		[SerializeField] protected bool canRepeat;

		protected Timeout repeatTimeout, sleepTimeout;
		protected int triggerCount;
		public Sound triggerAudio;

		/// <summary>
		/// Private, so subclasses extend Init instead; both timers already exist when Init runs.
		/// </summary>
		private void Awake()
		{
			repeatTimeout = new Timeout(() => repeatDelay);
			repeatTimeout.Reset();

			sleepTimeout = new Timeout(() => sleepAfter);
			sleepTimeout.Reset();

			// Counter to count how many times invoked
			triggerCount = 0;

			Init();
		}

		protected virtual void Init()
		{
		}

		protected void Sleep()
		{
			sleepTimeout.Reset();
			isTriggered = false;
			// Invoke sleep event
			onSleep?.Invoke(this);

			Debug.Log($"{name} went to sleep.");
		}

		protected void Trigger()
		{
			repeatTimeout.Reset();
			sleepTimeout.Reset();
			// Increment counter
			triggerCount++;
			isTriggered = true;

			// Invoke static event
			onTrigger?.Invoke(this);
			Debug.Log($"{name} is triggered. (No:{triggerCount})");
		}

		private void Update()
		{
			// Example: sleepAfter 5 keeps isTriggered true for 5 s after the latest Trigger, and a
			// trigger at 3 s restarts those 5 s; a zero sleepAfter never sleeps.
			if(sleepAfter > 0 && isTriggered)
			{
				sleepTimeout.Burn();

				if(sleepTimeout.isCompleted)
					Sleep();
			}

			if(canRepeat)
			{
				if (repeatDelay > 0 && !repeatTimeout.isCompleted)
					repeatTimeout.Burn();
			}
		}
	}
}
