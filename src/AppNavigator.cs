/*
 * Scene navigation on Unity's SceneManager, using SceneID values both as scene names and as build
 * indexes. GoTo replaces every loaded scene, Open adds one on top, Close unloads one, and Toggle
 * picks Open or Close from the loaded state. Each event fires before its load, unload or quit
 * starts. Every entry point first checks IsLoaded, so a repeated request does nothing unless
 * ForceReload skips that check.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace quicken {
    public static class AppNavigator {
        public static event Action<SceneID> onGoto;
        public static event Action<SceneID> onOpen;
        public static event Action<SceneID> onClose;

        /// <summary>
        /// Enum.Parse throws if the active scene's name is not a SceneID member.
        /// </summary>
        public static SceneID currentScene => (SceneID)Enum.Parse(typeof(SceneID), SceneManager.GetActiveScene().name);

        public static bool IsActive(SceneID scene) {
            return SceneManager.GetActiveScene().buildIndex == (int)scene;
        }

        public static bool IsLoaded(SceneID scene) {
            // Quit has no scene, so it never counts as loaded and GoTo(Quit) is never skipped.
            if (scene == SceneID.Quit) {
                return false;
            }
            return SceneManager.GetSceneByBuildIndex((int)scene).isLoaded;
        }

        public static void GoTo(SceneID scene) {
            GoTo(scene, false);
        }

        public static void ForceReload(SceneID scene) {
            GoTo(scene, true);
        }

        private static void GoTo(SceneID scene, bool allowReload) {
            if (!allowReload && IsLoaded(scene)) {
                return;
            }
            onGoto?.Invoke(scene);
            if (scene == SceneID.Quit) {
                Debug.Log("Application.Quit()");
                Application.Quit();
            } else {
                Debug.Log($"Goto {scene}");
                // Loads by name, while Open, Close and IsLoaded go by build index.
                SceneManager.LoadScene(scene.ToString(), LoadSceneMode.Single);
            }
        }

        public static void Toggle(SceneID scene) {
            if (IsLoaded(scene)) {
                Close(scene);
            } else {
                Open(scene);
            }
        }

        public static void Open(SceneID scene) {
            if (IsLoaded(scene)) {
                return;
            }
            onOpen?.Invoke(scene);
            Debug.Log($"Open {scene}");
            SceneManager.LoadScene((int)scene, LoadSceneMode.Additive);
        }

        public static void Close(SceneID scene) {
            if (!IsLoaded(scene)) {
                return;
            }
            // Rather than unloading the only scene, loads Menu in its place; if that scene is Menu
            // itself, GoTo returns without loading anything.
            if (SceneManager.sceneCount == 1) {
                GoTo(SceneID.Menu);
                return;
            }
            onClose?.Invoke(scene);
            Debug.Log($"Close {scene}");
            SceneManager.UnloadSceneAsync((int)scene);
        }
    }
}
