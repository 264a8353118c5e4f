// Stand-in for UnityEngine.SceneManagement: a build list of scenes whose contents the host builds in code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single, Additive }

    internal class SceneData {
        public string name;
        public int buildIndex = -1;
        public bool isLoaded, isAsset;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene {
        internal SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public int buildIndex => data?.buildIndex ?? -1;
        public bool isLoaded => data != null && data.isLoaded;
        internal bool isAsset => data != null && data.isAsset;
        public bool IsValid() => data != null;
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object o) => o is Scene s && s.data == data;
        public override int GetHashCode() => data?.GetHashCode() ?? 0;
    }

    public static class SceneManager {
        /// <summary>Stand-in only: the build list, by index, and the host's builder of a scene's objects.</summary>
        public static readonly List<string> buildScenes = new List<string>();
        public static Action<string> sceneBuilder;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        static readonly List<Scene> scenes = new List<Scene>();
        static readonly List<Action> queued = new List<Action>();
        static Scene active;
        internal static Scene buildingScene;
        internal static Scene dontDestroyOnLoadScene = new Scene(new SceneData { name = "DontDestroyOnLoad", isLoaded = true });
        internal static readonly Scene assetScene = new Scene(new SceneData { name = "(assets)", isAsset = true });

        internal static IEnumerable<Scene> loadedScenes => scenes.Append(dontDestroyOnLoadScene);

        internal static void ResetScenes() {
            scenes.Clear(); queued.Clear(); active = default; buildingScene = default;
            dontDestroyOnLoadScene = new Scene(new SceneData { name = "DontDestroyOnLoad", isLoaded = true });
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
        }

        internal static Scene CreateUntitled() {
            var s = new Scene(new SceneData { name = "Untitled", isLoaded = true });
            scenes.Add(s);
            active = s;
            return s;
        }

        public static int sceneCount => scenes.Count;
        public static Scene GetActiveScene() => active;
        public static Scene GetSceneAt(int index) => scenes[index];
        public static Scene GetSceneByBuildIndex(int buildIndex) => scenes.FirstOrDefault(s => s.buildIndex == buildIndex);
        public static Scene GetSceneByName(string name) => scenes.FirstOrDefault(s => s.name == name);

        static string NameOf(int index) {
            if (index < 0 || index >= buildScenes.Count) throw new ArgumentException($"Scene with build index {index} is not in the build list");
            return buildScenes[index];
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(NameOf(sceneBuildIndex), mode);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
            // Unity logs an error and returns null for a scene that is not in the build list,
            // while this stub throws an ArgumentException, so a bad name stops the caller at once.
            if (!buildScenes.Contains(sceneName)) throw new ArgumentException($"Scene '{sceneName}' is not in the build list");
            var op = new AsyncOperation();
            queued.Add(() => { Load(sceneName, mode); op.Finish(); });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene) {
            if (!scene.isLoaded) return null;
            var op = new AsyncOperation();
            queued.Add(() => { Unload(scene); op.Finish(); });
            return op;
        }

        internal static void ProcessQueued() {
            var now = queued.ToArray();
            queued.Clear();
            foreach (var a in now) a();
        }

        static void Load(string sceneName, LoadSceneMode mode) {
            if (mode == LoadSceneMode.Single) Unload(scenes.ToArray());
            var scene = new Scene(new SceneData { name = sceneName, buildIndex = buildScenes.IndexOf(sceneName) });
            scenes.Add(scene);
            var old = active;
            if (mode == LoadSceneMode.Single || !active.isLoaded) active = scene;
            var was = buildingScene;
            buildingScene = scene;
            EngineLoop.Suspend();
            try { sceneBuilder?.Invoke(sceneName); }
            finally {
                buildingScene = was;
                scene.data.isLoaded = true;
                if (active != old) activeSceneChanged?.Invoke(old, active);
                EngineLoop.Resume(scene.data.roots);
            }
            sceneLoaded?.Invoke(scene, mode);
        }

        /// <summary>As Unity: every behaviour of the unloading scenes hears OnDisable before any hears OnDestroy.</summary>
        static void Unload(params Scene[] gone) {
            gone = gone.Where(scenes.Contains).ToArray();
            EngineLoop.Disable(gone.SelectMany(s => s.data.roots));
            foreach (var scene in gone) {
                foreach (var root in scene.data.roots.ToArray()) EngineLoop.DestroyNow(root);
                scenes.Remove(scene);
                scene.data.isLoaded = false;
                if (active == scene) active = scenes.FirstOrDefault();
                sceneUnloaded?.Invoke(scene);
            }
        }
    }
}

namespace UnityEngine {
    public class AsyncOperation : YieldInstruction {
        public bool isDone { get; private set; }
        /// <summary>
        /// Unity calls a handler added after the operation has finished at once, but this stub
        /// invokes completed only inside Finish, so a late handler is never called.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Finish() {
            isDone = true;
            completed?.Invoke(this);
        }
    }
}
