using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace quicken
{
    /// <summary>
    /// Handle map level loading
    /// </summary>
    public class MapLoader : MonoBehaviour, IService
    {
        /// <summary>
        /// the map to load.  used for passing data between decoupled systems
        /// </summary>
        public static MapConfig mapToLoad;

        /// <summary>
        /// config to load, in case it wasn't passed
        /// </summary>
        [SerializeField] MapConfig defaultMapConfig;


         Scene editedScene;

        /// <summary>
        /// async load operation.  used to prevent double loads
        /// </summary>
         AsyncOperation loadOperation;

        /// <summary>
        /// fires whenever a map load starts
        /// </summary>
        public static event Action<MapConfig> onLoadStarted;
        
        /// <summary>
        /// fires whenever a map load ends
        /// </summary>
        public static event Action<MapConfig> onLoadEnded;
        
        /// <summary>
        /// fires whenever a map is unloaded
        /// </summary>
        public static event Action onUnload;

        public static string GetPath(string mapSceneName)
        {
            return "Assets/Maps/" + mapSceneName + ".unity";
        }
         
        public static void LoadMap(MapConfig mapConfig)
        {
            // This is stored statically because the Game scene's MapLoader reads it in Awake after
            // the scene changes.
            MapLoader.mapToLoad = mapConfig;
            AppNavigator.GoTo(SceneID.Game);
        }

        void Awake()
        {
            RuntimeLoad();
        }

        /// <summary>
        /// loads the map in runtime async
        /// </summary>
         void RuntimeLoad()
        {
            // With no map chosen, for example when Game is started directly, the default map is
            // loaded.
            if (mapToLoad == null)
            {
                mapToLoad = defaultMapConfig;
            }

            // The map is loaded additively, so the Game scene's systems stay loaded alongside it.
            loadOperation = SceneManager.LoadSceneAsync(mapToLoad.mapSceneName, LoadSceneMode.Additive);

            loadOperation.completed += OnLoadCompleted;
            onLoadStarted?.Invoke(mapToLoad);
        }

        void OnLoadCompleted(AsyncOperation obj)
        {
            loadOperation.completed -= OnLoadCompleted;
            loadOperation = null;
            onLoadEnded?.Invoke(mapToLoad);
        }

        void RuntimeUnload()
        {
            if (mapToLoad == null)
            {
                mapToLoad = defaultMapConfig;
            }

            SceneManager.UnloadSceneAsync(mapToLoad.mapSceneName);
            onUnload?.Invoke();
        }
    }
}
