/*
 * Runs automatically once the first scene has loaded: it starts the ServiceLocator, registers
 * UserSettings, which loads from PlayerPrefs, and then raises onBootsrapped.
 */
using System;
using UnityEngine;

namespace quicken {
    public static class ServiceBootstrapper {
        public static event Action onBootsrapped;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        public static void Initiailze() {
            ServiceLocator.Initiailze();

            ServiceLocator.Register(new UserSettings());

            Debug.Log($"bootstrap");
            onBootsrapped?.Invoke();
        }
    }
}
