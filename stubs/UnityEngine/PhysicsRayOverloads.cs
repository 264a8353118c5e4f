// Stand-in for UnityEngine.Physics: the SphereCast overload that takes a ray and returns no hit info.
namespace UnityEngine {
    public static partial class Physics {
        public static bool SphereCast(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => SphereCast(ray.origin, radius, ray.direction, out _, maxDistance, layerMask, q);
    }
}
