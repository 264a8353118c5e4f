/*
 * Moves a rigidbody between its starting pose and the pose of a target transform with DOTween
 * whenever the combined sensor state changes. Both sensor trigger and sleep events re-evaluate the
 * listed sensors, and only a change of the open flag starts a tween. Static start and stop events
 * report the motion. The closed pose is captured in Awake, so the body's placement in the scene
 * defines closed.
 */
using System;
using DG.Tweening;
using UnityEngine;

using static quicken.Extensions;

#pragma warning disable CS0649
namespace quicken
{
	public class Door : ASensorProcessor
	{
		[SerializeField]
		private Rigidbody body;

		[SerializeField]
		private Transform openTransform;

		[SerializeField]
		private float transition = 1f;

		[SerializeField]
		private Ease ease = Ease.InOutSine;

		public Sound liftStartAudio;

		public Sound liftMovingAudio;

		public Sound liftStopAudio;


		
		/// <summary>
		/// Read fresh on each use, so moving openTransform at runtime changes the open target.
		/// </summary>
		private TransformState openState => new TransformState(openTransform);

		private TransformState closedState;

		private bool isOpen;



		public bool IsMoving { get; private set; }

		public static event Action<Door> onStart;
        
        public static event Action<Door> onStop;



		private void OnDrawGizmos()
		{
			if (openTransform && body)
			{
				Gizmos.color = Color.magenta;
				Gizmos.DrawCube(body.position, Vector3.one * 0.5f);
				Gizmos.DrawLine(openTransform.position, body.position);

				Gizmos.color = Color.yellow;
				Gizmos.DrawCube(openTransform.position, Vector3.one * 0.5f);
			}

			foreach (var sensor in sensors)
			{
				Gizmos.color = sensor.isTriggered ? Color.green : Color.red;
				Gizmos.DrawLine(transform.position, sensor.transform.position);
			}
		}

		private void Awake()
		{
			closedState = new TransformState(body.transform);

			IsMoving = false;
		}



		protected override void OnTrigger(ASensorBase sensor)
		{
			Transition();
		}

		protected override void OnSleep(ASensorBase sensor)
		{
			Transition();
		}



		private void Transition()
		{
			Transition(Evaluate());
		}

		private void Transition(bool state)
		{
			// Repeated events with the same result are ignored, so a tween already in progress is
			// not restarted.
			if (isOpen == state)
			{
				return;
			}

			isOpen = state;

			Transition(state ? openState : closedState);
		}



		private void Transition(TransformState state)
		{
			IsMoving = true;

			// Killing running tweens first lets a reversal start from the current pose. Only the
			// move tween's completion clears IsMoving and raises onStop.
			body.DOKill();
			body.DOMove(state.position, transition).SetEase(ease).onComplete += () =>
			{
				IsMoving = false;

                onStop?.Invoke(this);
			};
			// FastBeyond360 allows the rotation to go past 360 degrees instead of wrapping it.
			body.DORotate(state.rotation, transition, RotateMode.FastBeyond360).SetEase(ease);

			// Scale is tweened on the transform, because a rigidbody has no scale of its own.
			body.transform.DOKill();
			body.transform.DOScale(state.scale, transition).SetEase(ease);

            onStart?.Invoke(this);
		}
	}
}
