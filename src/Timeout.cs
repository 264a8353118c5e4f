/*
 * Countdown that refills to a total read through a getter, so a changed setting applies on the
 * next Reset, and is spent by frame-time-scaled adjustments clamped to 0..total.
 */
using System;
using UnityEngine;

namespace quicken
{
	[System.Serializable]
	public class Timeout
	{
		public delegate float DelayGetter();
		public float remaining;

		private DelayGetter totalGetter;

		public float total => totalGetter();
		public float percent => remaining / total;
		public float progress => 1f - percent;

		public Timeout(DelayGetter getter)
		{
			totalGetter = getter;
			// Starts at zero, so a new Timeout counts as completed until Reset.
			remaining = 0;
		}

		public bool inProgress => remaining > 0;
		public bool isCompleted => !inProgress;

		public void Reset()
		{
			remaining = total;
		}

		public void Clear()
		{
			remaining = 0;
		}

		public void Burn()
		{
			Adjust(-1f);
		}

		public void Burn(float speed)
		{
			speed = Mathf.Max(0, speed);
			Adjust(-speed);
		}

		public void Regen()
		{
			Adjust(1f);
		}

		public void Regen(float speed)
		{
			speed = Mathf.Max(0, speed);
			Adjust(speed);
		}

		public void Adjust(float delta)
		{
			// Example: Burn at 50 fps removes 0.02 per frame, so a total of 3 empties in 150
			// frames.
			remaining += Time.deltaTime * delta;
			remaining = Mathf.Clamp(remaining, 0, total);
		}

		public void AdjustWithoutMultipleByDeltaTime(float value)
		{
			remaining += value;
			remaining = Mathf.Clamp(remaining, 0, total);
		}
	}
}
