using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace quicken
{
    /// <summary>
    /// For when you add a map scene to the build, startup, but need to hijack
    /// the flow and interrupt it to load the actual gameplay instead
    /// </summary>
    public class LoadGameFromMapScene : MonoBehaviour
    {
        const string gameSceneName = "Game";

        [SerializeField] MapPool mapPool;

        void Start()
        {
            var sceneName = SceneManager.GetActiveScene().name;

            // When started normally in the Game scene, this object removes itself. Otherwise it
            // reroutes to Game with this map.
            if (sceneName == gameSceneName)
            {
                Destroy(gameObject);
            }
            else
            {
                // Assume it's a map that we're starting
                
                var map = mapPool.maps.FirstOrDefault(x => x.mapSceneName == sceneName);
                if (map == null)
                {
                    // Non-shipping maps are searched only after the main pool. If neither has it,
                    // null is passed on.
                    map = mapPool.debugMaps.FirstOrDefault(x => x.mapSceneName == sceneName);
                }

                MapLoader.LoadMap(map);
            }
        }
    }
}
