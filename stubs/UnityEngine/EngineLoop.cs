// Stand-in for Unity's player loop: the frame order, the messages sent by reflection, coroutines and destroys.
// Not a Unity API: the host and the other stand-ins drive the engine through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class EngineLoop {
        /// <summary>Start of each frame, before anything else: input edges advance.</summary>
        public static event Action onEarlyUpdate;
        /// <summary>Each frame after coroutines and before LateUpdate: tweens advance.</summary>
        public static event Action onTweenUpdate;
        /// <summary>When the engine is reset between runs: stand-ins clear their static state.</summary>
        public static event Action onReset;

        /// <summary>
        /// Every Frame advances the clock by exactly this step, where Unity's frames take real and
        /// varying time.
        /// </summary>
        public const float frameTime = 1f / 60f;
        public static bool quitRequested { get; private set; }
        /// <summary>Exceptions thrown by the game's messages, logged as Unity logs them and kept here.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<(Object obj, float time)> timedDestroy = new List<(Object, float)>();
        static int suspend;
        static bool runtimeInitDone;
        internal static bool inFixedStep;

        public static void Reset() {
            foreach (var s in SceneManager.loadedScenes.ToArray()) foreach (var go in s.data.roots.ToArray()) go.destroyed = true;
            behaviours.Clear(); coroutines.Clear(); pendingDestroy.Clear(); timedDestroy.Clear(); exceptions.Clear();
            suspend = 0; runtimeInitDone = false; quitRequested = false; inFixedStep = false;
            Time.ResetClock();
            // A fixed seed on each reset makes runs repeat, whereas Unity seeds Random differently
            // at each launch.
            Random.InitState(12345);
            SceneManager.ResetScenes();
            Input.ResetKeys();
            PlayerPrefs.Reload();
            onReset?.Invoke();
        }

        // ---- scene building and object creation ----
        internal static Scene CreationScene() {
            if (SceneManager.buildingScene.IsValid()) return SceneManager.buildingScene;
            var active = SceneManager.GetActiveScene();
            return active.IsValid() ? active : SceneManager.CreateUntitled();
        }

        /// <summary>Objects made inside the action are assets (prefabs): in no scene, sent no messages.</summary>
        public static T MakeAsset<T>(Func<T> make) {
            var was = SceneManager.buildingScene;
            SceneManager.buildingScene = SceneManager.assetScene;
            try { return make(); } finally { SceneManager.buildingScene = was; }
        }

        internal static void Suspend() => suspend++;
        internal static void Resume(IEnumerable<GameObject> roots) {
            suspend--;
            foreach (var go in roots.ToArray()) if (go.activeInHierarchy) Activate(go);
            if (!runtimeInitDone) { runtimeInitDone = true; RunRuntimeInitializers(); }
        }
        internal static void EndClone() => suspend--;
        internal static void ActivateClone(GameObject root) {
            if (!Suspended(root) && root.activeInHierarchy) Activate(root);
        }
        static bool Suspended(GameObject go) => suspend > 0 || go.scene.isAsset;

        internal static void ComponentAdded(Component c) {
            if (c is MonoBehaviour mb) {
                behaviours.Add(mb);
                if (!Suspended(c.gameObject) && c.gameObject.activeInHierarchy) Wake(mb);
            }
        }

        internal static void ActivationChanged(GameObject go, bool was) {
            if (Suspended(go)) return;
            bool now = go.activeInHierarchy;
            if (was == now) return;
            if (now) Activate(go); else Deactivate(go);
        }

        static void Activate(GameObject go) {
            foreach (var c in go.components.ToArray()) {
                if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) Wake(mb);
            }
            foreach (var child in go.transform.children.ToArray()) if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
        }

        static void Wake(MonoBehaviour mb) {
            if (!mb.awoken) { mb.awoken = true; SendMessage(mb, "Awake"); }
            if (mb.enabled && !mb.onEnableCalled && mb.gameObject.activeInHierarchy && !mb.destroyed) {
                mb.onEnableCalled = true;
                SendMessage(mb, "OnEnable");
            }
        }

        static void Deactivate(GameObject go) {
            foreach (var c in go.components.ToArray()) {
                if (c is MonoBehaviour mb) Sleep(mb);
            }
            foreach (var child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        static void Sleep(MonoBehaviour mb) {
            mb.StopAllCoroutines();
            if (mb.onEnableCalled) { mb.onEnableCalled = false; SendMessage(mb, "OnDisable"); }
        }

        internal static void EnabledChanged(Behaviour b) {
            if (!(b is MonoBehaviour mb) || b.gameObject == null || Suspended(b.gameObject) || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(mb);
            else if (mb.onEnableCalled) { mb.onEnableCalled = false; SendMessage(mb, "OnDisable"); }
        }

        static void RunRuntimeInitializers() {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies()) {
                if (asm.IsDynamic || !asm.GetReferencedAssemblies().Any(a => a.Name == typeof(EngineLoop).Assembly.GetName().Name)) continue;
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types) {
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
                        var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        // Only AfterSceneLoad methods run, once, after the first scene's objects
                        // have woken; BeforeSceneLoad methods are never invoked, where Unity runs
                        // them before the first scene loads.
                        if (a != null && a.loadType == RuntimeInitializeLoadType.AfterSceneLoad) Call(() => m.Invoke(null, null));
                    }
                }
            }
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo FindMethod(Type type, string name) {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(object) && m == null; t = t.BaseType) {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            }
            methodCache[(type, name)] = m;
            return m;
        }

        /// <summary>
        /// Calls the first method of that name, public or not, found on the target's type or a base
        /// class; extra arguments are dropped, and an IEnumerator result is started as a coroutine,
        /// as Unity does for Start.
        /// </summary>
        public static void SendMessage(object target, string name, params object[] args) {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return;
            var ps = m.GetParameters();
            object result = null;
            Call(() => result = m.Invoke(target, ps.Length == 0 ? null : args.Take(ps.Length).ToArray()));
            if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
        }

        static void Call(Action action) {
            try { action(); } catch (TargetInvocationException e) { Report(e.InnerException); } catch (Exception e) { Report(e); }
        }
        static void Report(Exception e) {
            exceptions.Add(e);
            Debug.LogException(e);
        }

        /// <summary>Sends a message to every live behaviour (OnApplicationQuit, OnApplicationFocus).</summary>
        public static void Broadcast(string name, params object[] args) {
            foreach (var mb in behaviours.ToArray()) if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) SendMessage(mb, name, args);
        }

        /// <summary>After OnApplicationQuit every object is disabled, then destroyed, as Unity does at quit.</summary>
        internal static void Quit() {
            if (quitRequested) return;
            Broadcast("OnApplicationQuit");
            quitRequested = true;
            var roots = SceneManager.loadedScenes.SelectMany(s => s.data.roots).ToArray();
            Disable(roots);
            foreach (var go in roots) DestroyNow(go);
        }

        /// <summary>Sends OnDisable to the active behaviours of these trees, leaving them active.</summary>
        internal static void Disable(IEnumerable<GameObject> roots) {
            foreach (var go in roots.ToArray()) if (go.activeInHierarchy && !Suspended(go)) Deactivate(go);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy) {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co) {
            co.waitingFor = null; co.resumeTime = 0; co.endOfFrame = false;
            while (!co.done && co.stack.Count > 0) {
                var top = co.stack.Peek();
                bool more = false;
                try { more = top.MoveNext(); } catch (Exception e) { Report(e); Finish(co); return; }
                if (!more) { co.stack.Pop(); continue; }
                var y = top.Current;
                switch (y) {
                    case null: return;
                    case WaitForSeconds w: co.resumeTime = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: co.endOfFrame = true; return;
                    case Coroutine c: co.waitingFor = c; return;
                    case AsyncOperation op: co.waitingFor = op; return;
                    case CustomYieldInstruction cy: co.waitingFor = cy; return;
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    default: return;
                }
            }
            Finish(co);
        }

        static void Finish(Coroutine co) {
            co.done = true;
            co.owner.coroutines.Remove(co);
        }

        static bool Ready(Coroutine co) {
            switch (co.waitingFor) {
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
            }
            return Time.time >= co.resumeTime;
        }

        static void RunCoroutines(bool endOfFrame) {
            foreach (var co in coroutines.ToArray()) {
                if (co.done) { coroutines.Remove(co); continue; }
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); coroutines.Remove(co); continue; }
                if (co.endOfFrame != endOfFrame || !Ready(co)) continue;
                Step(co);
            }
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float t) {
            if (t <= 0) { if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj); }
            else timedDestroy.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj) {
            if (obj.destroyed) return;
            switch (obj) {
                case GameObject go:
                    bool was = go.activeInHierarchy && !Suspended(go);
                    DestroyTree(go, was);
                    MarkDestroyed(go);
                    if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                    else go.MoveToScene(default);
                    break;
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Component c:
                    if (c is MonoBehaviour mb) {
                        if (mb.onEnableCalled) Sleep(mb); else mb.StopAllCoroutines();
                        if (mb.awoken) SendMessage(mb, "OnDestroy");
                        behaviours.Remove(mb);
                    }
                    c.destroyed = true;
                    c.gameObject?.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        /// <summary>Every behaviour of the tree hears OnDisable and OnDestroy while the tree is still whole; then it is gone.</summary>
        static void DestroyTree(GameObject go, bool active) {
            foreach (var c in go.components.ToArray()) {
                if (c is MonoBehaviour mb) {
                    if (active && mb.onEnableCalled) Sleep(mb); else mb.StopAllCoroutines();
                    if (mb.awoken) SendMessage(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
            }
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject, active && child.gameObject.activeSelf);
        }

        static void MarkDestroyed(GameObject go) {
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
        }

        static void RunDestroys() {
            foreach (var d in timedDestroy.ToArray()) {
                if (d.time <= Time.time) { timedDestroy.Remove(d); if (!pendingDestroy.Contains(d.obj)) pendingDestroy.Add(d.obj); }
            }
            while (pendingDestroy.Count > 0) {
                var batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }

        // ---- the frame ----
        static IEnumerable<MonoBehaviour> Live() {
            foreach (var mb in behaviours.ToArray()) {
                if (!mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy && !mb.gameObject.scene.isAsset) yield return mb;
            }
        }

        static void RunStarts() {
            foreach (var mb in Live()) {
                if (mb.started) continue;
                mb.started = true;
                SendMessage(mb, "Start");
            }
        }

        static void RunMessage(string name) {
            foreach (var mb in Live()) if (mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) SendMessage(mb, name);
        }

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Frame() {
            Time.BeginFrame(frameTime);
            Input.BeginFrame();
            onEarlyUpdate?.Invoke();
            SceneManager.ProcessQueued();
            RunStarts();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-6f) {
                Time.fixedTime += Time.fixedDeltaTime;
                inFixedStep = true;
                RunMessage("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                inFixedStep = false;
            }
            RunStarts();
            RunMessage("Update");
            RunCoroutines(false);
            onTweenUpdate?.Invoke();
            RunMessage("LateUpdate");
            RunCoroutines(true);
            RunDestroys();
            Camera.SampleVelocities();
        }

        public static void Frames(int n) { for (int i = 0; i < n && !quitRequested; i++) Frame(); }
        public static void Seconds(float seconds) => Frames(Mathf.CeilToInt(seconds / frameTime - 1e-4f));

        /// <summary>All GameObjects of the loaded scenes (and DontDestroyOnLoad), hierarchy order.</summary>
        public static IEnumerable<GameObject> SceneObjects() {
            foreach (var s in SceneManager.loadedScenes.ToArray()) {
                foreach (var root in s.data.roots.ToArray()) foreach (var go in Tree(root)) yield return go;
            }
        }
        static IEnumerable<GameObject> Tree(GameObject go) {
            if (go.destroyed) yield break;
            yield return go;
            foreach (var c in go.transform.children.ToArray()) foreach (var g in Tree(c.gameObject)) yield return g;
        }
    }
}
