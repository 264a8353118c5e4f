using System.Collections;
using UnityEngine;

namespace quicken {
    public class PauseGame : MonoBehaviour {
        private bool holdsPause;

        /// <summary>
        /// Waits for the manager to register, since it may start after this object.
        /// </summary>
        private IEnumerator Start() {
            yield return new WaitUntil(() => {
                return ServiceLocator.Available<PauseManager>();
            });
            ServiceLocator.Get<PauseManager>().Pause();
            holdsPause = true;
        }

        /// <summary>
        /// Unpauses only while it holds the single Pause call made in Start, so that call is
        /// balanced once.
        /// </summary>
        private void OnDisable() {
            if (holdsPause && ServiceLocator.Available<PauseManager>()) {
                ServiceLocator.Get<PauseManager>().Unpause();
                holdsPause = false;
            }
        }
    }
}
