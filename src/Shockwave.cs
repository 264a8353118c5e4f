/*
 * Expands a ring-shaped blast outward from this object. Start tweens progress from 0 to 1 over
 * expansionTime, which grows the outer radius; the visual follows on each tween update and a
 * trigger sphere follows in FixedUpdate. A critter entering the sphere is blasted only if its
 * nearest point lies inside the ring band. The blast is flattened onto the ring's plane and points
 * away from the centre. Looping waves raise onInvoke on every cycle; other waves destroy
 * themselves when done.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace quicken
{
	public class Shockwave : MonoBehaviour
	{
		public static event Action<Shockwave> onInvoke;

		[SerializeField]
		private Transform visual = null;

		[SerializeField]
		private float radius = 10;

		[SerializeField]
		private float thickness = 1;

		[SerializeField]
		private float height = 1f;

		[SerializeField]
		private BlastConfig blast = null;

		[SerializeField]
		private float expansionTime = 3;

		[SerializeField]
		private Ease ease = Ease.OutSine;

		[SerializeField]
		private bool loop = false;

		[SerializeField]
		private bool causedByHero = false;

		public Sound audio = null;

		float progress = 0f;
		bool started = false;

		Vector3 center { get => transform.position; }
		Vector3 up { get => transform.up; }
		/// <summary>
		/// Before Start the ring shows at full radius, which is what OnValidate displays in the
		/// editor. The inner radius is always thickness less than the outer one.
		/// </summary>
		float outerRadius { get => radius * ((started) ? progress : 1f); }
		float innerRadius { get => outerRadius - thickness; }

		Tween tween;

		SphereCollider sphere;

		void OnDrawGizmos()
		{
		}

		private void OnValidate()
		{
			UpdateVisual();
		}

		void Awake()
		{
			sphere = gameObject.AddComponent<SphereCollider>();
			sphere.isTrigger = true;
		}

		void FixedUpdate()
		{
			UpdateCollider();
		}

		void OnTriggerEnter(Collider collider)
		{
			var critter = collider.GetComponent<Critter>();
			if (!critter) return;

			if (!Contains(critter.fps.capsule)) return;

			Blast(critter.fps.centerOfMass);
		}

		void Start()
		{
			tween = DOTween.To(() => progress, (x) => progress = x, 1f, expansionTime)
				.SetEase(ease)
				.OnUpdate(TweenUpdate);

			onInvoke?.Invoke(this); // raise event

			if (loop)
			{
				tween.SetLoops(-1);
				tween.onStepComplete += () => onInvoke?.Invoke(this); // raise event
			}
			else
			{
				tween.OnComplete(() => Destroy(gameObject));
			}

			started = true;
		}

		void OnDestroy()
		{
			tween.Cancel();
		}

		void TweenUpdate()
		{
			UpdateVisual();
		}

		void UpdateVisual()
		{
			if (visual)
			{
				visual.localScale = Vector3.one * outerRadius * 2f;
			}
		}

		void UpdateCollider()
		{
			if (sphere.radius != outerRadius)
			{
				sphere.radius = outerRadius;
			}
		}

		public bool Contains(Collider collider)
		{
			var p = collider.ClosestPoint(center);
			return Contains(p);
		}

		public bool Contains(Vector3 p)
		{
			var delta = p - center;
			var projectedHeight = Vector3.Project(delta, up).magnitude;
			var radialDelta = Vector3.ProjectOnPlane(delta, up);
			var projectedRadius = radialDelta.magnitude;
			// Example: radius 10, progress 0.5 and thickness 1 give a band from 4 to 5, so a point
			// 4.5 out and 0.5 up, with height 1, is inside.
			return projectedHeight < height && projectedRadius > innerRadius && projectedRadius < outerRadius;
		}

		public void Blast(Vector3 p)
		{
			var flatPoint = new Plane(up, center).ClosestPointOnPlane(p); // "flatten" the impact on xz plane
			new BlastEvent(
					blast,
					flatPoint,
					flatPoint - center,
					causedByHero: causedByHero
				).Invoke();
		}

	}
}
