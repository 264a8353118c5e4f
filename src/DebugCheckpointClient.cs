using UnityEngine;

namespace quicken
{
	/// <summary>
	/// Saves and restores the hero's transform for debug checkpoints.
	/// </summary>
	public class DebugCheckpointClient : MonoBehaviour
	{
		/// <summary>
		/// Static, so one checkpoint is shared by every instance.
		/// </summary>
		private static TransformState? state;

		private void OnEnable()
		{
			DebugCommandManager.onCheckpoinCapture += OnCheckpoinCapture;
			DebugCommandManager.onCheckpointRecall += OnCheckpointRecall;
		}

		private void OnDisable()
		{
			DebugCommandManager.onCheckpoinCapture -= OnCheckpoinCapture;
			DebugCommandManager.onCheckpointRecall -= OnCheckpointRecall;
		}

		private void OnCheckpoinCapture()
		{
			// Only the object on the hero layer captures or restores.
			if (gameObject.layer == CollisionLayer.Hero)
				state = new TransformState(transform, false);
		}

		private void OnCheckpointRecall()
		{
			// Recall before any capture finds no state stored yet and leaves the hero where he is.
			if (gameObject.layer == CollisionLayer.Hero)
				state?.Apply(transform, false);
		}
	}
}
