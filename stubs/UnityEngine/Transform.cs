// Stand-in for UnityEngine.Transform: the hierarchy and its space conversions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform : Component, IEnumerable {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentField;
        Vector3 localPos = Vector3.zero;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        protected internal Transform() { }

        internal void TakeOver(Transform old) {
            localPos = old.localPos; localRot = old.localRot; localScl = old.localScl;
            parentField = old.parentField;
            if (parentField is object) parentField.children[parentField.children.IndexOf(old)] = this;
            foreach (var c in old.children) { c.parentField = this; children.Add(c); }
            old.children.Clear();
        }

        public Transform parent { get => parentField; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentField is object) t = t.parentField; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        /// <summary>
        /// Unity's Find also takes a path separated by slashes, while this stub compares the whole
        /// string with the names of direct children only, so "a/b" finds nothing.
        /// </summary>
        public Transform Find(string n) {
            foreach (var c in children) if (c.name == n) return c;
            return null;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays) {
            if (p == parentField) return;
            var go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scl = lossyScale;
            var sc = go.scene;
            if (parentField is object) parentField.children.Remove(this);
            else go.MoveToScene(default);
            parentField = p;
            if (p != null) p.children.Add(this);
            else go.MoveToScene(sc.IsValid() ? sc : EngineLoop.CreationScene());
            if (worldPositionStays) {
                position = pos; rotation = rot;
                var ps = p is null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
            }
            EngineLoop.ActivationChanged(go, was);
        }
        static float Div(float a, float b) => b == 0 ? a : a / b;

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value.normalized; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

        public Vector3 position {
            get => parentField is null ? localPos : parentField.TransformPoint(localPos);
            set => localPos = parentField is null ? value : parentField.InverseTransformPoint(value);
        }
        public Quaternion rotation {
            get => parentField is null ? localRot : parentField.rotation * localRot;
            set => localRot = (parentField is null ? value : Quaternion.Inverse(parentField.rotation) * value).normalized;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale {
            get {
                var s = localScl;
                // Scales are multiplied per axis and the rotations between levels are ignored, so
                // under a rotated parent with a non-uniform scale the result can differ from
                // Unity's lossyScale.
                for (var t = parentField; t is object; t = t.parentField) s = Vector3.Scale(s, t.localScl);
                return s;
            }
        }

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        public Matrix4x4 localToWorldMatrix {
            get {
                var m = Matrix4x4.TRS(localPos, localRot, localScl);
                return parentField is null ? m : parentField.localToWorldMatrix * m;
            }
        }
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);
        public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 TransformVector(Vector3 v) => localToWorldMatrix.MultiplyVector(v);
        public Vector3 InverseTransformVector(Vector3 v) => worldToLocalMatrix.MultiplyVector(v);
    }
}
