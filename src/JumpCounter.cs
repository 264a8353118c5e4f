/*
 * Shows how many air or wall jumps a controller has left on the sibling dot counter, refreshing on
 * every jump and jump-reset event. The total comes from the controller's config and the remaining
 * count from its live counters. Events from every controller are handled alike.
 */
using System;
using UnityEngine;

namespace quicken {
	public class JumpCounter : MonoBehaviour {
		[SerializeField]
		private JumpType jumpType;

		private DotCounter dotCounter;

		private void Awake() {
			dotCounter = GetComponent<DotCounter>();
		}

		private void OnEnable() {
			FPSController.onJump += OnJump;
			FPSController.onJumpReset += OnJumpReset;
		}

		private void OnDisable() {
			FPSController.onJump -= OnJump;
			FPSController.onJumpReset -= OnJumpReset;
		}

		private void OnJump(FPSController fps, FPSController.JumpType jumpType) {
			UpdateCounter(fps);
		}

		private void OnJumpReset(FPSController fps) {
			UpdateCounter(fps);
		}

		private void UpdateCounter(FPSController fps) {
			int remaining;
			// Any enum value outside the two cases throws instead of drawing a wrong count.
			int total = jumpType switch
			{
				JumpType.AirJump => fps.config.airJumps,
				JumpType.WallJump => fps.config.wallJumps,
				_ => throw new NotImplementedException($"Unkown value '{jumpType}'")
			};

			remaining = jumpType switch
			{
				JumpType.AirJump => fps.airjumpsRemaining,
				JumpType.WallJump => fps.walljumpsRemaining,
				_ => throw new NotImplementedException($"Unkown value '{jumpType}'")
			};

			// The cap is applied before the value, so the final Set uses both new numbers.
			dotCounter.SetCap(total);
			dotCounter.SetValue(remaining);
		}

		public enum JumpType
		{
			AirJump,
			WallJump
		}
	}
}
