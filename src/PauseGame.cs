using System.Collections;
using UnityEngine;

namespace quicken {
    public class PauseGame : MonoBehaviour {
        /// <summary>
        /// Waits for the manager to register, since it may start after this object.
        /// </summary>
        private IEnumerator Start() {
            yield return new WaitUntil(() => {
                return ServiceLocator.Available<PauseManager>();
            });
            ServiceLocator.Get<PauseManager>().Pause();
        }

        /// <summary>
        /// Unpauses only once per disable, balancing the single Pause call made in Start.
        /// </summary>
        private void OnDisable() {
            if (ServiceLocator.Available<PauseManager>()) {
                ServiceLocator.Get<PauseManager>().Unpause();
            }
        }
    }
}
