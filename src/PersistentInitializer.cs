/*
 * Spawns the persistent systems prefab once per run, marks it to survive scene loads and removes
 * this initializer.
 */
using UnityEngine;

namespace quicken {
    public class PersistentInitializer : MonoBehaviour {

        [SerializeField]
        private GameObject fab = default;

        /// <summary>
        /// Static, so it stays set across scene loads and later initializers return at once.
        /// </summary>
        private static bool isInitialized = false;

        private void Awake() {
            if (isInitialized) {
                return;
            }
            var instance = Instantiate(fab);
            instance.name = "Persistent Systems";
            DontDestroyOnLoad(instance);
            isInitialized = true;
            Destroy(gameObject);
        }
    }
}
