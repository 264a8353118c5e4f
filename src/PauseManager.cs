/*
 * Counts nested pause requests and changes Time.timeScale only when the count crosses between zero
 * and one, raising onPause or onUnpause at those moments. It registers itself with the
 * ServiceLocator in Start and unregisters on destroy.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace quicken {
    public class PauseManager : MonoBehaviour, IService {
        public int pauseDepth;
        public bool isPaused;

        public Sound pauseAudio;
        public Sound unpauseAudio;

        public static event Action<PauseManager> onPause;
        public static event Action<PauseManager> onUnpause;

        private void Start() {
            pauseDepth = 0;
            ServiceLocator.Register(this);
        }

        private void OnDestroy() {
            ServiceLocator.Unregister<PauseManager>();
        }

        public void Pause() {
            var previousDepth = pauseDepth;

            // E.g. Pause, Pause, Unpause leaves depth 1 and the game still paused; only the second
            // Unpause resumes it.
            pauseDepth++;

            // was unpaused, now paused?
            if (previousDepth < 1 && pauseDepth > 0) {
                Time.timeScale = 0.00000001f;
                isPaused = true;
                onPause?.Invoke(this);
            } 

        }

        public void Unpause() {
            var previousDepth = pauseDepth;

            pauseDepth--;
            // Extra Unpause calls leave depth at 0 rather than going negative.
            pauseDepth = pauseDepth.Max(0);

            // was paused, now unpaused?
            if (previousDepth > 0 && pauseDepth < 1) {
                Time.timeScale = 1f;
                isPaused = false;
                onUnpause?.Invoke(this);
            } 

        }
    }
}
