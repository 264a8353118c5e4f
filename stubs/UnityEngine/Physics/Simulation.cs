// Stand-in for Unity's physics simulation step (PhysX in Unity): bodies move, are pushed out of colliders, and contact/trigger messages are sent.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public static partial class Physics {
        // ---- registry of every collider and rigidbody ever made (pruned when destroyed) ----
        static readonly List<Collider> allColliders = new List<Collider>();
        static readonly List<Rigidbody> allBodies = new List<Rigidbody>();

        // ---- collision settings ----
        static readonly uint[] layerIgnore = new uint[32];
        static readonly HashSet<long> ignoredPairs = new HashSet<long>();

        // ---- pairs tracked across steps ----
        sealed class PairRecord {
            public Collider a, b;          // a: the collider of the moving body (collisions) or the trigger (triggers)
            public Vector3 normal, point;  // normal points from b toward a
            public float depth;
            public Vector3 velocityA, velocityB;
            public float massA;
        }
        static Dictionary<long, PairRecord> contacts = new Dictionary<long, PairRecord>(), lastContacts = new Dictionary<long, PairRecord>();
        static Dictionary<long, PairRecord> triggers = new Dictionary<long, PairRecord>(), lastTriggers = new Dictionary<long, PairRecord>();

        const float contactMargin = 0.01f;  // touching within this counts as a contact
        const float slop = 1e-4f;           // penetration below this is not pushed out
        const int iterations = 4;
        const float bounceThreshold = 2f;

        static Physics() { EngineLoop.onReset += ResetState; }

        internal static void Register(Collider c) => allColliders.Add(c);
        internal static void Register(Rigidbody rb) => allBodies.Add(rb);

        static void ResetState() {
            Array.Clear(layerIgnore, 0, layerIgnore.Length);
            ignoredPairs.Clear();
            contacts.Clear(); lastContacts.Clear(); triggers.Clear(); lastTriggers.Clear();
            Prune();
        }

        static bool Gone(Component c) {
            if (c.destroyed) return true;
            var go = c.gameObject;
            return go != null && (go.destroyed || go.transform.root.gameObject.destroyed);
        }
        static void Prune() {
            allColliders.RemoveAll(c => Gone(c));
            allBodies.RemoveAll(b => Gone(b));
        }

        static long PairKey(Object a, Object b) {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            if (x > y) { var t = x; x = y; y = t; }
            return ((long)x << 32) | (uint)y;
        }

        internal static bool IsLive(Collider c) {
            if (c.destroyed || !c.enabled) return false;
            var go = c.gameObject;
            return go != null && go.activeInHierarchy;
        }

        /// <summary>
        /// This stub leaves the method empty, while Unity's Physics.SyncTransforms applies pending
        /// Transform changes to the physics scene.
        /// </summary>
        public static void SyncTransforms() { }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) throw new ArgumentException("layer numbers must be between 0 and 31");
            if (ignore) { layerIgnore[layer1] |= 1u << layer2; layerIgnore[layer2] |= 1u << layer1; }
            else { layerIgnore[layer1] &= ~(1u << layer2); layerIgnore[layer2] &= ~(1u << layer1); }
        }
        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) {
            if (a == null || b == null) return;
            var k = PairKey(a, b);
            if (ignore) ignoredPairs.Add(k); else ignoredPairs.Remove(k);
        }

        static bool Ignored(Collider a, int layerA, Collider b, int layerB) {
            if ((uint)layerA < 32 && (uint)layerB < 32 && (layerIgnore[layerA] & (1u << layerB)) != 0) return true;
            return ignoredPairs.Count > 0 && ignoredPairs.Contains(PairKey(a, b));
        }

        // ---- the step ----
        sealed class Entry {
            public Collider col;
            public Rigidbody rb;
            public Shape shape;
            public int layer;
            public bool trigger, collides;
            public void Refresh() { col.TryGetShape(out shape); }
        }
        static readonly List<Entry> entries = new List<Entry>();
        static readonly Dictionary<Rigidbody, List<Entry>> bodyEntries = new Dictionary<Rigidbody, List<Entry>>();
        static readonly List<Entry> ownSolid = new List<Entry>();

        static bool BodyLive(Rigidbody rb) => !rb.destroyed && rb.gameObject != null && rb.gameObject.activeInHierarchy;

        static void BuildEntries() {
            entries.Clear();
            bodyEntries.Clear();
            for (int i = 0; i < allColliders.Count; i++) {
                var c = allColliders[i];
                if (!IsLive(c) || !c.TryGetShape(out var shape)) continue;
                var rb = c.attachedRigidbody;
                if (rb != null && !BodyLive(rb)) rb = null;
                var e = new Entry { col = c, rb = rb, shape = shape, layer = c.gameObject.layer, trigger = c.isTrigger, collides = rb == null || rb.detectCollisions };
                entries.Add(e);
                if (rb != null) {
                    if (!bodyEntries.TryGetValue(rb, out var list)) bodyEntries[rb] = list = new List<Entry>();
                    list.Add(e);
                }
            }
        }

        internal static void Step(float dt) {
            if (dt <= 0f) return;
            Prune();
            BuildEntries();
            (lastContacts, contacts) = (contacts, lastContacts);
            (lastTriggers, triggers) = (triggers, lastTriggers);
            contacts.Clear();
            triggers.Clear();

            foreach (var body in allBodies.ToArray()) {
                if (!BodyLive(body) || body.isKinematic) continue;
                Integrate(body, dt);
            }
            FindTriggers();
            Dispatch();
        }

        static void Integrate(Rigidbody body, float dt) {
            var v = body.velocity;
            if (body.useGravity) v += gravity * dt;
            if (body.drag > 0f) v *= 1f / (1f + body.drag * dt);
            // Angular velocity is only damped here and never turns the body, whereas Unity rotates
            // a non-kinematic rigidbody by its angular velocity each simulation step.
            if (body.angularDrag > 0f) body.angularVelocity *= 1f / (1f + body.angularDrag * dt);
            v = Freeze(body, v);
            body.velocity = v;

            bodyEntries.TryGetValue(body, out var own);
            ownSolid.Clear();
            float minSize = float.PositiveInfinity;
            if (own != null && body.detectCollisions) {
                foreach (var e in own) {
                    if (e.trigger) continue;
                    ownSolid.Add(e);
                    float size = e.shape.kind == ShapeKind.Round ? e.shape.r : Math.Min(e.shape.e.x, Math.Min(e.shape.e.y, e.shape.e.z));
                    minSize = Math.Min(minSize, size);
                }
            }
            if (ownSolid.Count == 0) {
                body.transform.position += v * dt;
            } else {
                // Fast bodies move in sub-steps of at most half their smallest size, so they do not pass through thin walls.
                minSize = Math.Max(minSize, 0.02f);
                int n = (int)Math.Ceiling(v.magnitude * dt / (0.5f * minSize));
                n = Math.Max(1, Math.Min(n, 16));
                float h = dt / n;
                var solid = ownSolid.ToArray();
                FindCandidates(body, solid, v * dt);
                for (int k = 0; k < n; k++) {
                    var move = Freeze(body, body.velocity) * h;
                    body.transform.position += move;
                    foreach (var e in solid) e.Refresh();
                    Resolve(body, solid, move);
                }
            }
            if (own != null) foreach (var e in own) e.Refresh();
        }

        static Vector3 Freeze(Rigidbody body, Vector3 v) {
            var c = body.constraints;
            if ((c & RigidbodyConstraints.FreezePosition) == 0) return v;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            return v;
        }

        static readonly List<Entry> candidates = new List<Entry>();

        /// <summary>The solid colliders of others near the body's path this step (its AABB swept and grown by its own size).</summary>
        static void FindCandidates(Rigidbody body, Entry[] solid, Vector3 motion) {
            Vector3 min = solid[0].shape.min, max = solid[0].shape.max;
            foreach (var e in solid) { min = Vector3.Min(min, e.shape.min); max = Vector3.Max(max, e.shape.max); }
            var size = max - min;
            float grow = Math.Max(size.x, Math.Max(size.y, size.z)) + contactMargin + 0.1f;
            var g = new Vector3(grow, grow, grow);
            var sweptMin = Vector3.Min(min, min + motion) - g;
            var sweptMax = Vector3.Max(max, max + motion) + g;
            candidates.Clear();
            for (int i = 0; i < entries.Count; i++) {
                var o = entries[i];
                if (o.trigger || !o.collides || ReferenceEquals(o.rb, body)) continue;
                var s = o.shape;
                if (s.min.x > sweptMax.x || s.max.x < sweptMin.x || s.min.y > sweptMax.y || s.max.y < sweptMin.y || s.min.z > sweptMax.z || s.max.z < sweptMin.z) continue;
                candidates.Add(o);
            }
        }

        static void Resolve(Rigidbody body, Entry[] solid, Vector3 move) {
            for (int iter = 0; iter < iterations; iter++) {
                bool pushed = false;
                foreach (var e in solid) {
                    for (int i = 0; i < candidates.Count; i++) {
                        var o = candidates[i];
                        if (!e.shape.AabbOverlaps(o.shape, contactMargin)) continue;
                        if (Ignored(e.col, e.layer, o.col, o.layer)) continue;
                        Geo.Penetrate(e.shape, o.shape, out var n, out float depth, out var point);
                        if (depth < -contactMargin || float.IsNaN(depth)) continue;
                        RecordContact(body, e, o, n, depth, point);
                        if (depth <= slop) continue;
                        var fix = n * depth;
                        if (Respond(body, n, e.col, o.col)) {
                            // Friction held the body: take back this sub-step's slide along the surface too (no creep on slopes).
                            var slide = move - n * Vector3.Dot(move, n);
                            fix -= slide;
                            move -= slide;
                        }
                        // Only this body is moved and its velocity changed; the other collider
                        // keeps its place and velocity even when it has its own dynamic rigidbody,
                        // unlike Unity, where two colliding dynamic rigidbodies both respond.
                        body.transform.position += fix;
                        foreach (var s in solid) s.Refresh();
                        pushed = true;
                    }
                }
                if (!pushed) break;
            }
        }

        static void RecordContact(Rigidbody body, Entry e, Entry o, Vector3 n, float depth, Vector3 point) {
            var key = PairKey(e.col, o.col);
            if (contacts.ContainsKey(key)) return;
            contacts[key] = new PairRecord {
                a = e.col, b = o.col, normal = n, point = point, depth = depth,
                velocityA = body.velocity, velocityB = o.rb is object ? o.rb.velocity : Vector3.zero, massA = body.mass,
            };
        }

        /// <summary>Removes the velocity into the surface and applies friction; true when friction stopped the sliding.</summary>
        static bool Respond(Rigidbody body, Vector3 n, Collider a, Collider b) {
            var v = body.velocity;
            float vn = Vector3.Dot(v, n);
            if (vn >= 0f) return false;
            var vt = v - n * vn;
            float into = -vn;
            v = vt;
            float bounce = Combine(a.material?.bounciness ?? 0f, b.material?.bounciness ?? 0f, a.material?.bounceCombine ?? 0, b.material?.bounceCombine ?? 0);
            if (bounce > 0f && into > bounceThreshold) v += n * (into * bounce);
            float friction = Combine(a.material?.dynamicFriction ?? 0.6f, b.material?.dynamicFriction ?? 0.6f, a.material?.frictionCombine ?? 0, b.material?.frictionCombine ?? 0);
            float ts = vt.magnitude;
            bool held = friction > 0f && ts <= friction * into;
            if (ts > 1e-6f && friction > 0f) v -= vt * (Math.Min(ts, friction * into) / ts);
            body.velocity = Freeze(body, v);
            return held;
        }

        static float Combine(float x, float y, PhysicMaterialCombine mx, PhysicMaterialCombine my) {
            var m = (PhysicMaterialCombine)Math.Max((int)mx, (int)my);
            switch (m) {
                case PhysicMaterialCombine.Minimum: return Math.Min(x, y);
                case PhysicMaterialCombine.Multiply: return x * y;
                case PhysicMaterialCombine.Maximum: return Math.Max(x, y);
                default: return (x + y) * 0.5f;
            }
        }

        static void FindTriggers() {
            for (int i = 0; i < entries.Count; i++) {
                var t = entries[i];
                if (!t.trigger || !t.collides) continue;
                for (int j = 0; j < entries.Count; j++) {
                    if (i == j) continue;
                    var o = entries[j];
                    if (!o.collides) continue;
                    if (o.trigger && j < i) continue; // trigger-trigger pairs once
                    if (t.rb is null && o.rb is null) continue;
                    if (ReferenceEquals(t.rb, o.rb)) continue;
                    if (!t.shape.AabbOverlaps(o.shape, 0f)) continue;
                    if (Ignored(t.col, t.layer, o.col, o.layer)) continue;
                    Geo.Penetrate(t.shape, o.shape, out _, out float depth, out _);
                    if (!(depth >= 0f)) continue;
                    var key = PairKey(t.col, o.col);
                    if (!triggers.ContainsKey(key)) triggers[key] = new PairRecord { a = t.col, b = o.col };
                }
            }
        }

        // ---- messages ----
        static readonly List<MonoBehaviour> targets = new List<MonoBehaviour>();

        /// <summary>The behaviours that hear about a collider's events: on its object and on its rigidbody's object.</summary>
        static MonoBehaviour[] Targets(Collider c) {
            targets.Clear();
            if (c == null || c.gameObject == null || !c.gameObject.activeInHierarchy) return Array.Empty<MonoBehaviour>();
            Add(c.gameObject);
            var rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject && rb.gameObject.activeInHierarchy) Add(rb.gameObject);
            return targets.ToArray();

            static void Add(GameObject go) {
                foreach (var comp in go.components) if (comp is MonoBehaviour mb && !mb.destroyed && mb.awoken) targets.Add(mb);
            }
        }

        static void Send(Collider to, string message, object arg) {
            foreach (var mb in Targets(to)) {
                if (mb.destroyed) continue;
                EngineLoop.SendMessage(mb, message, arg);
            }
        }

        static Collision MakeCollision(PairRecord r, bool forA) {
            var self = forA ? r.a : r.b;
            var other = forA ? r.b : r.a;
            var n = forA ? r.normal : -r.normal;
            var vSelf = forA ? r.velocityA : r.velocityB;
            var vOther = forA ? r.velocityB : r.velocityA;
            float into = Math.Max(0f, -Vector3.Dot(r.velocityA - r.velocityB, r.normal));
            // Each Collision built here carries exactly one ContactPoint, while Unity can report
            // several contacts for one pair, such as the corners of a box resting on a face.
            return new Collision {
                collider = other,
                contacts = new[] { new ContactPoint { point = r.point, normal = n, thisCollider = self, otherCollider = other, separation = -r.depth } },
                relativeVelocity = vOther - vSelf,
                impulse = n * (into * r.massA),
            };
        }

        static void Dispatch() {
            // triggers
            foreach (var kv in ToArray(triggers)) {
                var r = kv.Value;
                string msg = lastTriggers.ContainsKey(kv.Key) ? "OnTriggerStay" : "OnTriggerEnter";
                if (r.a != null && r.b != null) Send(r.a, msg, r.b);
                if (r.a != null && r.b != null) Send(r.b, msg, r.a);
            }
            foreach (var kv in ToArray(lastTriggers)) {
                if (triggers.ContainsKey(kv.Key)) continue;
                var r = kv.Value;
                Send(r.a, "OnTriggerExit", r.b);
                Send(r.b, "OnTriggerExit", r.a);
            }
            // collisions
            foreach (var kv in ToArray(contacts)) {
                var r = kv.Value;
                string msg = lastContacts.ContainsKey(kv.Key) ? "OnCollisionStay" : "OnCollisionEnter";
                if (r.a != null && r.b != null) Send(r.a, msg, MakeCollision(r, true));
                if (r.a != null && r.b != null) Send(r.b, msg, MakeCollision(r, false));
            }
            foreach (var kv in ToArray(lastContacts)) {
                if (contacts.ContainsKey(kv.Key)) continue;
                var r = kv.Value;
                Send(r.a, "OnCollisionExit", new Collision { collider = r.b });
                Send(r.b, "OnCollisionExit", new Collision { collider = r.a });
            }
        }

        static KeyValuePair<long, PairRecord>[] ToArray(Dictionary<long, PairRecord> d) {
            var arr = new KeyValuePair<long, PairRecord>[d.Count];
            int i = 0;
            foreach (var kv in d) arr[i++] = kv;
            return arr;
        }
    }
}
