/*
 * Polls debug hotkeys every frame and turns them into static events or a replay toggle. Because
 * the checks form one else-if chain, at most one command is handled per frame.
 */
using System;
using UnityEngine;

#pragma warning disable CS0067
namespace quicken
{
	public class DebugCommandManager : MonoBehaviour
	{
		[SerializeField]
		private KeyCode checkpoint = KeyCode.H;

		[SerializeField]
		private KeyCode toggleReplay = KeyCode.R;

		[SerializeField]
		private KeyCode switchCharacter = KeyCode.Tab;

		[SerializeField]
		private KeyCode reloadAll = KeyCode.T;



		public static event Action onCheckpoinCapture;

		public static event Action onCheckpointRecall;

		public static event Action onCycleHero;

		public static event Action onReloadAll;



		private void Update()
		{
			// Shift plus the checkpoint key captures a checkpoint. This branch must come before
			// the plain checkpoint branch, which would also match and recall instead.
			if (Input.GetKeyDown(checkpoint) && Input.GetKey(KeyCode.LeftShift))
			{
				Debug.Log("Capture checkpoint");
                onCheckpoinCapture?.Invoke();
			}
			else if (Input.GetKeyDown(checkpoint))
			{
				Debug.Log("Recall to Checkpoint");
                onCheckpointRecall?.Invoke();
			}
			else if (Input.GetKeyDown(toggleReplay))
			{
				// The replay toggle goes through the service locator rather than through an event.
				ServiceLocator.Get<ReplayManager>().Toggle();
			}
			else if (Input.GetKeyDown(switchCharacter))
			{
				Debug.Log("Switch character");
                onCycleHero?.Invoke();
			}
			else if (Input.GetKeyDown(reloadAll))
			{
				Debug.Log("Reload all weapons");
                onReloadAll?.Invoke();
			}
		}
	}
}
