// Stand-in for UnityEngine.GameObject: layer, tag, activation, scenes and components.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformField;
        internal Scene sceneField;
        bool active = true;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] types) {
            this.name = name;
            sceneField = EngineLoop.CreationScene();
            transformField = new Transform();
            Attach(transformField);
            if (sceneField.IsValid()) sceneField.data.roots.Add(this);
            foreach (var t in types) AddComponent(t);
        }

        public Transform transform => transformField;
        public Scene scene => transform.root.gameObject.sceneField;
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform.parent is null ? !scene.isAsset : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            EngineLoop.ActivationChanged(this, was);
        }

        internal void SetActiveRaw(bool value) => active = value;

        internal void Attach(Component c) {
            c.gameObjectField = this;
            c.name = name;
            components.Add(c);
        }

        internal void MoveToScene(Scene target) {
            var old = sceneField;
            if (old.IsValid()) old.data.roots.Remove(this);
            sceneField = target;
            if (target.IsValid() && !target.data.roots.Contains(this)) target.data.roots.Add(this);
        }

        public override string name { get => base.name; set { base.name = value; if (components != null) foreach (var c in components) c.SetNameOnly(value); } }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
                foreach (var t in req.types) if (t != null && GetComponent(t) == null) AddComponent(t);
            }
            Component c;
            if (typeof(Transform).IsAssignableFrom(type)) {
                c = (Component)Activator.CreateInstance(type, true);
                ((Transform)c).TakeOver(transformField);
                components.Remove(transformField);
                transformField.destroyed = true;
                transformField = (Transform)c;
                Attach(c);
                return c;
            }
            c = (Component)Activator.CreateInstance(type, true);
            Serializer.FillDefaults(c);
            Attach(c);
            EngineLoop.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            var list = new List<T>();
            Collect(transform, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> list) {
            if (!includeInactive && !t.gameObject.activeInHierarchy && !t.gameObject.scene.isAsset) return;
            list.AddRange(t.gameObject.GetComponents<T>());
            foreach (var child in t.children.ToArray()) Collect(child, includeInactive, list);
        }
        public T GetComponentInParent<T>(bool includeInactive = false) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) {
            var list = new List<T>();
            for (var t = transform; t is object; t = t.parent) {
                if (includeInactive || t.gameObject.activeInHierarchy || t.gameObject.scene.isAsset) list.AddRange(t.gameObject.GetComponents<T>());
            }
            return list.ToArray();
        }

        /// <summary>
        /// Compares whole names of active objects only; Unity's Find also accepts a slash-separated
        /// path and follows it down the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => EngineLoop.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
    }
}
