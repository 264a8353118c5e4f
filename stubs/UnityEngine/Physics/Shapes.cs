// Stand-in for the physics engine's collision geometry behind Unity's colliders: world shapes, closest points, penetration, ray and sphere casts.
using System;

namespace UnityEngine {
    /// <summary>
    /// Only round (sphere or capsule) and box geometry exist here. Unity also has mesh, terrain and
    /// wheel colliders.
    /// </summary>
    internal enum ShapeKind { Round, Box }

    /// <summary>A collider's shape in world space. Round: the points within r of segment a-b (a sphere when a == b).
    /// Box: center c, unit axes ax/ay/az, half extents e.</summary>
    internal struct Shape {
        public ShapeKind kind;
        public Vector3 a, b;
        public float r;
        public Vector3 c, ax, ay, az, e;
        public Vector3 min, max;

        public static Shape Round(Vector3 a, Vector3 b, float r) {
            var s = new Shape { kind = ShapeKind.Round, a = a, b = b, r = r, c = (a + b) * 0.5f };
            var rv = new Vector3(r, r, r);
            s.min = Vector3.Min(a, b) - rv;
            s.max = Vector3.Max(a, b) + rv;
            return s;
        }

        public static Shape Box(Vector3 c, Quaternion q, Vector3 e) {
            var s = new Shape { kind = ShapeKind.Box, c = c, e = e, ax = q * Vector3.right, ay = q * Vector3.up, az = q * Vector3.forward };
            var w = new Vector3(
                Math.Abs(s.ax.x) * e.x + Math.Abs(s.ay.x) * e.y + Math.Abs(s.az.x) * e.z,
                Math.Abs(s.ax.y) * e.x + Math.Abs(s.ay.y) * e.y + Math.Abs(s.az.y) * e.z,
                Math.Abs(s.ax.z) * e.x + Math.Abs(s.ay.z) * e.y + Math.Abs(s.az.z) * e.z);
            s.min = c - w;
            s.max = c + w;
            return s;
        }

        public Vector3 Axis(int i) => i == 0 ? ax : i == 1 ? ay : az;
        public Bounds bounds { get { var bb = new Bounds(); bb.SetMinMax(min, max); return bb; } }

        public bool AabbOverlaps(in Shape o, float margin) =>
            min.x - margin <= o.max.x && max.x + margin >= o.min.x &&
            min.y - margin <= o.max.y && max.y + margin >= o.min.y &&
            min.z - margin <= o.max.z && max.z + margin >= o.min.z;

        public bool AabbOverlapsSphere(Vector3 p, float radius) =>
            p.x + radius >= min.x && p.x - radius <= max.x &&
            p.y + radius >= min.y && p.y - radius <= max.y &&
            p.z + radius >= min.z && p.z - radius <= max.z;

        /// <summary>The nearest point of the solid shape to p (p itself when inside).</summary>
        public Vector3 ClosestPoint(Vector3 p) {
            if (kind == ShapeKind.Box) return Geo.BoxClosest(this, p, out _);
            var q = Geo.OnSegment(a, b, p);
            var d = p - q;
            float m2 = d.sqrMagnitude;
            if (m2 <= r * r) return p;
            return q + d * (r / (float)Math.Sqrt(m2));
        }

        /// <summary>Distance from p to the solid shape (0 inside).</summary>
        public float Distance(Vector3 p) => (ClosestPoint(p) - p).magnitude;
    }

    /// <summary>A collider's last world shape with what it was computed from: the collider settings and the
    /// local position/rotation/scale of each transform up to the root (compared exactly).</summary>
    internal sealed class ShapeCache {
        public Vector3 pa, pb;
        public Shape shape;
        Transform[] chain = new Transform[4];
        Vector3[] lp = new Vector3[4], ls = new Vector3[4];
        Quaternion[] lr = new Quaternion[4];
        int depth;

        static bool Same(Quaternion a, Quaternion b) => a.x == b.x && a.y == b.y && a.z == b.z && a.w == b.w;

        public bool Matches(Transform t) {
            int i = 0;
            for (var x = t; !ReferenceEquals(x, null); x = x.parent, i++) {
                if (i >= depth || !ReferenceEquals(chain[i], x) || x.destroyed) return false;
                if (!lp[i].Equals(x.localPosition) || !Same(lr[i], x.localRotation) || !ls[i].Equals(x.localScale)) return false;
            }
            return i == depth;
        }

        public void Store(Transform t, Vector3 pa, Vector3 pb, in Shape shape) {
            this.pa = pa; this.pb = pb; this.shape = shape;
            int i = 0;
            for (var x = t; !ReferenceEquals(x, null); x = x.parent, i++) {
                if (i >= chain.Length) {
                    Array.Resize(ref chain, i * 2); Array.Resize(ref lp, i * 2); Array.Resize(ref ls, i * 2); Array.Resize(ref lr, i * 2);
                }
                chain[i] = x; lp[i] = x.localPosition; lr[i] = x.localRotation; ls[i] = x.localScale;
            }
            for (int j = i; j < depth; j++) chain[j] = null;
            depth = i;
        }
    }

    internal static class Geo {
        // ---- basic closest points ----
        public static float SegmentT(Vector3 a, Vector3 b, Vector3 p) {
            var ab = b - a;
            float dd = Vector3.Dot(ab, ab);
            if (dd < 1e-12f) return 0f;
            float t = Vector3.Dot(p - a, ab) / dd;
            return t < 0f ? 0f : t > 1f ? 1f : t;
        }
        public static Vector3 OnSegment(Vector3 a, Vector3 b, Vector3 p) => a + (b - a) * SegmentT(a, b, p);

        /// <summary>Closest points between segments p1-q1 and p2-q2: parameters s and t.</summary>
        public static void SegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out float s, out float t) {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
            const float eps = 1e-10f;
            if (a <= eps && e <= eps) { s = t = 0f; return; }
            if (a <= eps) { s = 0f; t = Clamp01(f / e); return; }
            float c = Vector3.Dot(d1, r);
            if (e <= eps) { t = 0f; s = Clamp01(-c / a); return; }
            float b = Vector3.Dot(d1, d2);
            float denom = a * e - b * b;
            s = denom > eps * a * e ? Clamp01((b * f - c * e) / denom) : 0f;
            t = (b * s + f) / e;
            if (t < 0f) { t = 0f; s = Clamp01(-c / a); }
            else if (t > 1f) { t = 1f; s = Clamp01((b - c) / a); }
        }

        static float Clamp01(float v) => v < 0f ? 0f : v > 1f ? 1f : v;

        public static Vector3 BoxClosest(in Shape box, Vector3 p, out bool inside) {
            var d = p - box.c;
            float x = Vector3.Dot(d, box.ax), y = Vector3.Dot(d, box.ay), z = Vector3.Dot(d, box.az);
            inside = Math.Abs(x) <= box.e.x && Math.Abs(y) <= box.e.y && Math.Abs(z) <= box.e.z;
            if (inside) return p;
            x = Clamp(x, box.e.x); y = Clamp(y, box.e.y); z = Clamp(z, box.e.z);
            return box.c + box.ax * x + box.ay * y + box.az * z;
        }
        static float Clamp(float v, float e) => v < -e ? -e : v > e ? e : v;

        static Vector3 AnyPerpendicular(Vector3 v) {
            var p = Vector3.Cross(v, Math.Abs(v.y) < 0.9f ? Vector3.up : Vector3.right);
            return p.sqrMagnitude > 1e-12f ? p.normalized : Vector3.up;
        }

        // ---- penetration: normal n moves A out of B by depth (negative depth: separated by -depth, roughly) ----
        public static void Penetrate(in Shape A, in Shape B, out Vector3 n, out float depth, out Vector3 point) {
            if (A.kind == ShapeKind.Round && B.kind == ShapeKind.Round) RoundRound(A, B, out n, out depth, out point);
            else if (A.kind == ShapeKind.Round) RoundBox(A, B, out n, out depth, out point);
            else if (B.kind == ShapeKind.Round) { RoundBox(B, A, out n, out depth, out point); n = -n; }
            else BoxBox(A, B, out n, out depth, out point);
        }

        static void RoundRound(in Shape A, in Shape B, out Vector3 n, out float depth, out Vector3 point) {
            SegmentSegment(A.a, A.b, B.a, B.b, out float s, out float t);
            Vector3 pa = A.a + (A.b - A.a) * s, pb = B.a + (B.b - B.a) * t;
            var d = pa - pb;
            float dist = d.magnitude;
            if (dist > 1e-6f) n = d / dist;
            else {
                // Centres coincide: push sideways from B's axis, or up for spheres.
                var axis = B.b - B.a;
                if (axis.sqrMagnitude < 1e-12f) axis = A.b - A.a;
                n = axis.sqrMagnitude < 1e-12f ? Vector3.up : AnyPerpendicular(axis.normalized);
                if (A.c != B.c && Vector3.Dot(A.c - B.c, n) < 0f) n = -n;
            }
            depth = A.r + B.r - dist;
            point = ((pa - n * A.r) + (pb + n * B.r)) * 0.5f;
        }

        static float SqrDistToBox(in Shape box, Vector3 p) => (BoxClosest(box, p, out _) - p).sqrMagnitude;

        /// <summary>The segment parameter of round R nearest to the box (the distance is convex along the segment).</summary>
        static float NearestT(in Shape R, in Shape box) {
            if ((R.b - R.a).sqrMagnitude < 1e-12f) return 0f;
            float lo = 0f, hi = 1f;
            const float g = 0.381966f;
            float x1 = lo + g * (hi - lo), x2 = hi - g * (hi - lo);
            var ab = R.b - R.a;
            float f1 = SqrDistToBox(box, R.a + ab * x1), f2 = SqrDistToBox(box, R.a + ab * x2);
            for (int i = 0; i < 30; i++) {
                if (f1 <= f2) { hi = x2; x2 = x1; f2 = f1; x1 = lo + g * (hi - lo); f1 = SqrDistToBox(box, R.a + ab * x1); }
                else { lo = x1; x1 = x2; f1 = f2; x2 = hi - g * (hi - lo); f2 = SqrDistToBox(box, R.a + ab * x2); }
            }
            float best = (lo + hi) * 0.5f, fb = SqrDistToBox(box, R.a + ab * best);
            if (SqrDistToBox(box, R.a) < fb) { best = 0f; fb = SqrDistToBox(box, R.a); }
            if (SqrDistToBox(box, R.b) < fb) best = 1f;
            return best;
        }

        static void RoundBox(in Shape R, in Shape box, out Vector3 n, out float depth, out Vector3 point) {
            float t = NearestT(R, box);
            var p = R.a + (R.b - R.a) * t;
            var q = BoxClosest(box, p, out bool inside);
            var d = p - q;
            float dist = d.magnitude;
            if (!inside && dist > 1e-5f) {
                n = d / dist;
                depth = R.r - dist;
                point = q;
                return;
            }
            // The core segment touches the box: separating axes of segment against box.
            var seg = R.b - R.a;
            bool hasSeg = seg.sqrMagnitude > 1e-10f;
            var sd = hasSeg ? seg.normalized : Vector3.zero;
            float best = float.PositiveInfinity;
            n = Vector3.up;
            for (int i = 0; i < (hasSeg ? 6 : 3); i++) {
                Vector3 L = i < 3 ? box.Axis(i) : Vector3.Cross(sd, box.Axis(i - 3));
                if (i >= 3) {
                    float m = L.magnitude;
                    if (m < 1e-4f) continue;
                    L /= m;
                }
                float bc = Vector3.Dot(box.c, L);
                float br = box.e.x * Math.Abs(Vector3.Dot(box.ax, L)) + box.e.y * Math.Abs(Vector3.Dot(box.ay, L)) + box.e.z * Math.Abs(Vector3.Dot(box.az, L));
                float pa = Vector3.Dot(R.a, L), pb = Vector3.Dot(R.b, L);
                float smin = Math.Min(pa, pb), smax = Math.Max(pa, pb);
                float up = bc + br - smin;   // move along +L
                float down = smax - (bc - br); // move along -L
                float o = Math.Min(up, down);
                if (i >= 3) o *= 1.02f; // prefer face axes on ties
                if (o < best) { best = o; n = up <= down ? L : -L; }
            }
            depth = best + R.r;
            point = p;
        }

        static void BoxBox(in Shape A, in Shape B, out Vector3 n, out float depth, out Vector3 point) {
            var dc = A.c - B.c;
            float best = float.PositiveInfinity;
            n = Vector3.up;
            float bestRA = 0f;
            for (int i = 0; i < 15; i++) {
                Vector3 L;
                if (i < 3) L = A.Axis(i);
                else if (i < 6) L = B.Axis(i - 3);
                else {
                    L = Vector3.Cross(A.Axis((i - 6) / 3), B.Axis((i - 6) % 3));
                    float m = L.magnitude;
                    if (m < 1e-4f) continue;
                    L /= m;
                }
                float ra = A.e.x * Math.Abs(Vector3.Dot(A.ax, L)) + A.e.y * Math.Abs(Vector3.Dot(A.ay, L)) + A.e.z * Math.Abs(Vector3.Dot(A.az, L));
                float rb = B.e.x * Math.Abs(Vector3.Dot(B.ax, L)) + B.e.y * Math.Abs(Vector3.Dot(B.ay, L)) + B.e.z * Math.Abs(Vector3.Dot(B.az, L));
                float dist = Vector3.Dot(dc, L);
                float o = ra + rb - Math.Abs(dist);
                float score = i >= 6 ? o * 1.02f + 1e-4f : o;
                if (score < best) { best = score; depth = o; n = dist >= 0f ? L : -L; bestRA = ra; }
            }
            // recompute the unbiased depth along the chosen axis
            {
                float ra = A.e.x * Math.Abs(Vector3.Dot(A.ax, n)) + A.e.y * Math.Abs(Vector3.Dot(A.ay, n)) + A.e.z * Math.Abs(Vector3.Dot(A.az, n));
                float rb = B.e.x * Math.Abs(Vector3.Dot(B.ax, n)) + B.e.y * Math.Abs(Vector3.Dot(B.ay, n)) + B.e.z * Math.Abs(Vector3.Dot(B.az, n));
                depth = ra + rb - Math.Abs(Vector3.Dot(dc, n));
                bestRA = ra;
            }
            // Contact: A's extreme toward B along the normal, moved halfway into the overlap, kept inside B's reach.
            var pA = A.c - n * (bestRA - depth * 0.5f);
            point = BoxClosest(B, pA, out _);
            point = (point + pA) * 0.5f;
        }

        // ---- rays (d unit; a ray starting inside a shape does not hit it) ----
        public static bool Raycast(in Shape s, Vector3 o, Vector3 d, float maxDist, out float t, out Vector3 normal) {
            if (s.kind == ShapeKind.Box) return RayBox(s.c, s.ax, s.ay, s.az, s.e, o, d, maxDist, out t, out normal);
            return RayRound(s.a, s.b, s.r, o, d, maxDist, out t, out normal);
        }

        public static bool RaySphere(Vector3 c, float r, Vector3 o, Vector3 d, float maxDist, out float t, out Vector3 normal) {
            t = 0f; normal = Vector3.zero;
            var m = o - c;
            float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - r * r;
            if (cc < 0f) return false;
            if (b > 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            t = -b - (float)Math.Sqrt(disc);
            if (t < 0f) t = 0f;
            if (t > maxDist) return false;
            normal = (o + d * t - c);
            normal = normal.sqrMagnitude > 1e-12f ? normal.normalized : -d;
            return true;
        }

        public static bool RayRound(Vector3 a, Vector3 b, float r, Vector3 o, Vector3 d, float maxDist, out float t, out Vector3 normal) {
            t = 0f; normal = Vector3.zero;
            var ab = b - a;
            float dd = Vector3.Dot(ab, ab);
            if (dd < 1e-12f) return RaySphere(a, r, o, d, maxDist, out t, out normal);
            if ((OnSegment(a, b, o) - o).sqrMagnitude < r * r) return false;
            bool hit = false;
            float best = float.PositiveInfinity;
            var m = o - a;
            float md = Vector3.Dot(m, ab), nd = Vector3.Dot(d, ab);
            float qa = dd * Vector3.Dot(d, d) - nd * nd;
            if (qa > 1e-9f * dd) {
                float qb = dd * Vector3.Dot(m, d) - md * nd;
                float qc = dd * (Vector3.Dot(m, m) - r * r) - md * md;
                float disc = qb * qb - qa * qc;
                if (disc >= 0f) {
                    float tc = (-qb - (float)Math.Sqrt(disc)) / qa;
                    float sAxis = md + tc * nd;
                    if (tc >= 0f && sAxis >= 0f && sAxis <= dd) { best = tc; hit = true; }
                }
            }
            if (RaySphere(a, r, o, d, maxDist, out float t1, out _) && t1 < best) { best = t1; hit = true; }
            if (RaySphere(b, r, o, d, maxDist, out float t2, out _) && t2 < best) { best = t2; hit = true; }
            if (!hit || best > maxDist) return false;
            t = best;
            var p = o + d * t;
            normal = p - OnSegment(a, b, p);
            normal = normal.sqrMagnitude > 1e-12f ? normal.normalized : -d;
            return true;
        }

        public static bool RayBox(Vector3 c, Vector3 ax, Vector3 ay, Vector3 az, Vector3 e, Vector3 o, Vector3 d, float maxDist, out float t, out Vector3 normal) {
            t = 0f; normal = Vector3.zero;
            var m = o - c;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1; float sign = 0f;
            for (int i = 0; i < 3; i++) {
                var u = i == 0 ? ax : i == 1 ? ay : az;
                float ext = e[i];
                float oi = Vector3.Dot(m, u), di = Vector3.Dot(d, u);
                if (Math.Abs(di) < 1e-9f) {
                    if (oi < -ext || oi > ext) return false;
                    continue;
                }
                float t1 = (-ext - oi) / di, t2 = (ext - oi) / di;
                float s = -1f;
                if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0f) return false; // starts inside (or degenerate)
            if (tmin > maxDist) return false;
            t = tmin;
            normal = (axis == 0 ? ax : axis == 1 ? ay : az) * sign;
            return true;
        }

        // ---- sphere sweep: ray against the shape grown by radius R ----
        public static bool SphereCast(in Shape s, Vector3 o, float R, Vector3 d, float maxDist, out float t, out Vector3 point, out Vector3 normal) {
            t = 0f; point = Vector3.zero; normal = Vector3.zero;
            if (s.Distance(o) <= R) return false; // overlapping at the start: not reported
            bool hit;
            if (s.kind == ShapeKind.Round) hit = RayRound(s.a, s.b, s.r + R, o, d, maxDist, out t, out _);
            else {
                hit = false;
                float best = float.PositiveInfinity;
                // the box grown along each axis
                for (int i = 0; i < 3; i++) {
                    var e = s.e; e[i] += R;
                    if (RayBox(s.c, s.ax, s.ay, s.az, e, o, d, maxDist, out float ti, out _) && ti < best) { best = ti; hit = true; }
                }
                // the rounded edges and corners
                for (int i = 0; i < 3; i++) {
                    int j = (i + 1) % 3, k = (i + 2) % 3;
                    var ui = s.Axis(i); var uj = s.Axis(j); var uk = s.Axis(k);
                    for (int sj = -1; sj <= 1; sj += 2) for (int sk = -1; sk <= 1; sk += 2) {
                        var off = s.c + uj * (s.e[j] * sj) + uk * (s.e[k] * sk);
                        if (RayRound(off - ui * s.e[i], off + ui * s.e[i], R, o, d, maxDist, out float ti, out _) && ti < best) { best = ti; hit = true; }
                    }
                }
                t = best;
            }
            if (!hit) return false;
            var center = o + d * t;
            point = s.ClosestPoint(center);
            normal = center - point;
            normal = normal.sqrMagnitude > 1e-12f ? normal.normalized : -d;
            return true;
        }
    }
}
