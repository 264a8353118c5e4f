/*
 * Pulls the hero's FPS controller toward this object, with a force that falls off with distance.
 * Each frame it also redraws the beam effect toward the hero, or clears it when there is no hero.
 */
using DG.Tweening;
using UnityEngine;

namespace quicken
{
	public class TractorBeam : MonoBehaviour
	{
		[SerializeField]
		private float acceleration = 10f;

		[SerializeField]
		private float maxDistance = 15f;

		[SerializeField]
		private Ease ease = Ease.InSine;
		
		[SerializeField]
		private BeamVFX beamVFX;
		

		
		/// <summary>
		/// Looked up through the service locator on every access, so a change of hero is picked up
		/// at once.
		/// </summary>
		private FPSController target => ServiceLocator.Get<CritterManager>().hero.fps;
		


		private void Update()
		{
			if (target)
			{
				beamVFX.Redraw(target.position);
			}
			else
			{
				beamVFX.Clear();
			}
		}

		private void FixedUpdate()
		{
			if (!target)
			{
				return;
			}

			var direction = transform.position - target.position;
            var normal = direction.normalized;
			var distance = direction.magnitude;
			// The term is clamped at 0 before squaring, so the pull is cut off past maxDistance.
			var factor = Mathf.Pow(Mathf.Max(0f, 1f - distance / maxDistance), 2);
			// Example: at a distance of 7.5 with maxDistance 15, the factor is 0.25. The ease then
			// maps this factor to a 0..1 ratio that scales the acceleration.
			var ratio = DOVirtual.EasedValue(0f, 1f, factor, ease);
			var force = normal * acceleration * ratio;
			
			target.rigidbody.AddForce(force, ForceMode.Acceleration);
		}
	}
}
