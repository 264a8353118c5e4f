/*
 * Reloads the Game scene whenever the Rewired system player's Jump button is first pressed, even
 * if Game is already loaded.
 */
using Rewired;
using UnityEngine;

namespace quicken {
    public class QuickRestart : MonoBehaviour {
        private Player player;

        private void Awake() {
            player = ReInput.players.GetSystemPlayer();
        }

        private void OnEnable() {
            // Listens for the system player's Jump action, which restarts the game scene.
            player.AddInputEventDelegate(OnJump, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, (int)ActionID.Jump);
        }

        private void OnDisable() {
            // Must pass the same handler, update loop, event type and action as the add in
            // OnEnable for the delegate to be removed.
            player.RemoveInputEventDelegate(OnJump, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, (int)ActionID.Jump);
        }

        private void OnJump(InputActionEventData data) {
            AppNavigator.ForceReload(SceneID.Game);
        }
    }
}
