// Stand-in for Unity's Physics scene queries: Raycast, RaycastAll/NonAlloc, SphereCast, CheckSphere and OverlapSphere.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public static partial class Physics {
        static bool HitsTriggers(QueryTriggerInteraction q) => q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);

        /// <summary>Colliders a query may hit: live, in the mask, triggers only when asked.</summary>
        static bool Queryable(Collider c, int layerMask, bool hitTriggers, out Shape shape) {
            shape = default;
            if (!IsLive(c)) return false;
            if (c.isTrigger && !hitTriggers) return false;
            int layer = c.gameObject.layer;
            if ((uint)layer < 32 && ((layerMask >> layer) & 1) == 0) return false;
            return c.TryGetShape(out shape);
        }

        /// <summary>Slab test of a ray against an axis-aligned box (min..max grown by pad).</summary>
        static bool RayAabb(Vector3 o, Vector3 d, float maxDist, Vector3 min, Vector3 max, float pad) {
            float tmin = 0f, tmax = maxDist;
            return Slab(o.x, d.x, min.x - pad, max.x + pad, ref tmin, ref tmax)
                && Slab(o.y, d.y, min.y - pad, max.y + pad, ref tmin, ref tmax)
                && Slab(o.z, d.z, min.z - pad, max.z + pad, ref tmin, ref tmax);
        }
        static bool Slab(float oi, float di, float lo, float hi, ref float tmin, ref float tmax) {
            if (di > -1e-12f && di < 1e-12f) return oi >= lo && oi <= hi;
            float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
            if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
            if (t1 > tmin) tmin = t1;
            if (t2 < tmax) tmax = t2;
            return tmin <= tmax;
        }

        static bool NormalizeDirection(Vector3 direction, ref float maxDistance, out Vector3 d) {
            float len = direction.magnitude;
            d = Vector3.zero;
            if (!(len > 1e-12f) || float.IsNaN(maxDistance) || maxDistance < 0f) return false;
            d = direction / len;
            return true;
        }

        static void CollectRayHits(Vector3 origin, Vector3 d, float maxDistance, int layerMask, QueryTriggerInteraction q, List<RaycastHit> hits, bool nearestOnly) {
            bool trig = HitsTriggers(q);
            float best = maxDistance;
            RaycastHit nearest = default;
            bool any = false;
            for (int i = 0; i < allColliders.Count; i++) {
                var c = allColliders[i];
                if (!Queryable(c, layerMask, trig, out var s)) continue;
                if (!RayAabb(origin, d, best, s.min, s.max, 1e-4f)) continue;
                if (!Geo.Raycast(s, origin, d, best, out float t, out var n)) continue;
                var hit = new RaycastHit { point = origin + d * t, normal = n, distance = t, collider = c };
                if (nearestOnly) { if (!any || t < nearest.distance) { nearest = hit; best = t; any = true; } }
                else hits.Add(hit);
            }
            if (nearestOnly) { if (any) hits.Add(nearest); }
            else hits.Sort((x, y) => x.distance.CompareTo(y.distance));
        }


        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) {
            hitInfo = default;
            if (!NormalizeDirection(direction, ref maxDistance, out var d)) return false;
            var list = new List<RaycastHit>(1);
            CollectRayHits(origin, d, maxDistance, layerMask, q, list, true);
            if (list.Count == 0) return false;
            hitInfo = list[0];
            return true;
        }

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) {
            if (results == null || results.Length == 0) return 0;
            if (!NormalizeDirection(direction, ref maxDistance, out var d)) return 0;
            var list = new List<RaycastHit>();
            // Hits come back sorted nearest first, and when results is too short the nearest ones
            // are kept. Unity gives RaycastNonAlloc hits in no set order.
            CollectRayHits(origin, d, maxDistance, layerMask, q, list, false);
            int n = Math.Min(list.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = list[i];
            return n;
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) {
            hitInfo = default;
            if (!NormalizeDirection(direction, ref maxDistance, out var d)) return false;
            radius = Math.Max(0f, radius);
            bool trig = HitsTriggers(q);
            float best = maxDistance;
            bool any = false;
            for (int i = 0; i < allColliders.Count; i++) {
                var c = allColliders[i];
                if (!Queryable(c, layerMask, trig, out var s)) continue;
                if (!RayAabb(origin, d, best, s.min, s.max, radius + 1e-4f)) continue;
                if (!Geo.SphereCast(s, origin, radius, d, best, out float t, out var p, out var n)) continue;
                if (any && t >= best) continue;
                hitInfo = new RaycastHit { point = p, normal = n, distance = t, collider = c };
                best = t;
                any = true;
            }
            return any;
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) {
            bool trig = HitsTriggers(q);
            for (int i = 0; i < allColliders.Count; i++) {
                var c = allColliders[i];
                if (!Queryable(c, layerMask, trig, out var s)) continue;
                if (!s.AabbOverlapsSphere(position, radius)) continue;
                if (s.Distance(position) <= radius) return true;
            }
            return false;
        }

        static void CollectOverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction q, List<Collider> found, int limit = int.MaxValue) {
            bool trig = HitsTriggers(q);
            for (int i = 0; i < allColliders.Count && found.Count < limit; i++) {
                var c = allColliders[i];
                if (!Queryable(c, layerMask, trig, out var s)) continue;
                if (!s.AabbOverlapsSphere(position, radius)) continue;
                if (s.Distance(position) <= radius) found.Add(c);
            }
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) {
            if (results == null || results.Length == 0) return 0;
            var list = new List<Collider>();
            CollectOverlapSphere(position, radius, layerMask, q, list, results.Length);
            for (int i = 0; i < list.Count; i++) results[i] = list[i];
            return list.Count;
        }
    }
}
