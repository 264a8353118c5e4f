using UnityEngine;

namespace quicken {
    public static class Extensions {
        #region Gizmos
        /// <summary>
        /// True when gizmos are being drawn for the editor's scene view camera; callers skip their
        /// gizmo drawing otherwise.
        /// </summary>
        public static bool IsGizmoCamera(this Component c) {
            // Builds have no editor scene-view camera, so this is never the gizmo camera.
            return false;
        }

        /// <summary>
        /// Plain static form for callers that import this class with using static and call
        /// IsGizmoCamera(this); using static does not expose extension methods to such calls.
        /// </summary>
        public static bool IsGizmoCamera(MonoBehaviour behaviour) {
            return IsGizmoCamera((Component)behaviour);
        }

        /// <summary>
        /// Draws a circle of line segments around position, in the plane whose normal is given.
        /// </summary>
        public static void GizmoCirc(Vector3 position, Vector3 normal, Color color, float radius) {
            const int segments = 32;

            // Any axis not parallel to the normal gives two perpendicular vectors spanning the plane.
            var n = normal.normalized;
            var reference = Mathf.Abs(Vector3.Dot(n, Vector3.up)) > 0.99f ? Vector3.right : Vector3.up;
            var u = Vector3.Cross(n, reference).normalized;
            var v = Vector3.Cross(n, u);

            Gizmos.color = color;
            var previous = position + u * radius;
            for (int i = 1; i <= segments; i++) {
                float angle = i * 2f * Mathf.PI / segments;
                var next = position + (u * Mathf.Cos(angle) + v * Mathf.Sin(angle)) * radius;
                Gizmos.DrawLine(previous, next);
                previous = next;
            }
        }
        #endregion
        #region GameObject
        /// <summary>
        /// Sets the layer of the object and of every object below it in the hierarchy.
        /// </summary>
        public static void SetLayerRecursively(this GameObject go, int layer) {
            go.layer = layer;
            var transform = go.transform;
            for (int i = 0; i < transform.childCount; i++) {
                transform.GetChild(i).gameObject.SetLayerRecursively(layer);
            }
        }
        #endregion
    }
}
