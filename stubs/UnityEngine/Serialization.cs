// Stand-in for Unity's serialization rules: non-null serialized fields on creation, and Instantiate's deep copy with references remapped into the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    internal static class Serializer {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] SerializedFields(Type type) {
            if (fieldCache.TryGetValue(type, out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType) {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    if (!IsSerializable(f.FieldType)) continue;
                    list.Add(f);
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        static bool IsSerializable(Type t) {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            // Unity does not serialize nested containers such as a List of Lists or an array of
            // arrays, but this check recurses into the element type, so those fields are treated
            // as serialized here.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("UnityEngine") && t.IsValueType) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericTypeDefinition;
        }

        static bool IsSerializableClass(Type t) => t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && t.IsDefined(typeof(SerializableAttribute), false);

        internal static void FillDefaults(object obj, int depth = 0) {
            // Unity's limit for nested serialized classes is 10 levels, but here filling stops
            // below depth 7, so the default objects of deeper fields stay null.
            if (depth > 7) return;
            foreach (var f in SerializedFields(obj.GetType())) {
                var t = f.FieldType;
                if (f.GetValue(obj) != null || t.IsValueType) continue;
                if (t == typeof(string)) f.SetValue(obj, "");
                else if (t.IsArray) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(obj, Activator.CreateInstance(t));
                else if (IsSerializableClass(t)) {
                    var v = New(t);
                    FillDefaults(v, depth + 1);
                    f.SetValue(obj, v);
                }
            }
        }

        static object New(Type t) {
            try { return Activator.CreateInstance(t, true); } catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0) {
            foreach (var f in SerializedFields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, depth));
        }

        static object Copy(object value, Type type, Dictionary<Object, Object> map, int depth) {
            switch (value) {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return value;
                case Array a: {
                    var et = a.GetType().GetElementType();
                    var copy = Array.CreateInstance(et, a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), et, map, depth), i);
                    return copy;
                }
                case IList l when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>): {
                    var et = value.GetType().GetGenericArguments()[0];
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in l) copy.Add(Copy(item, et, map, depth));
                    return copy;
                }
            }
            // A serializable struct is returned as it is, unlike Unity, which copies it field by
            // field, so a list or class inside the struct is shared between original and clone and
            // its object references are not remapped into the clone.
            if (value.GetType().IsValueType || depth > 7 || !IsSerializableClass(value.GetType())) return value;
            var clone = New(value.GetType());
            CopyFields(value, clone, map, depth + 1);
            return clone;
        }
    }

    internal static class Cloner {
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldPositionStays) {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) {
                var copy = original.CloneObject();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            EngineLoop.Suspend();
            GameObject root;
            try {
                root = CloneTree(source, map);
                root.name = source.name + "(Clone)";
                foreach (var pair in map) {
                    if (pair.Key is Component c && !(c is Transform)) Serializer.CopyFields(c, pair.Value, map);
                }
                var t = root.transform;
                if (parent != null) t.SetParent(parent, false);
                if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
                else if (parent == null || worldPositionStays) { t.position = source.transform.position; t.rotation = source.transform.rotation; }
            } finally {
                EngineLoop.EndClone();
            }
            EngineLoop.ActivateClone(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map) {
            var go = new GameObject(source.name);
            map[source] = go;
            go.layer = source.layer;
            go.tag = source.tag;
            go.SetActiveRaw(source.activeSelf);
            if (source.transform.GetType() != typeof(Transform)) go.AddComponent(source.transform.GetType());
            var t = go.transform;
            map[source.transform] = t;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            foreach (var c in source.components.ToArray()) {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledRaw(b.enabled);
                map[c] = copy;
                EngineLoop.ComponentAdded(copy);
            }
            foreach (var child in source.transform.children.ToArray()) {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.SetParent(t, false);
            }
            return go;
        }
    }
}
