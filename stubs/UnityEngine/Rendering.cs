// Stand-in for UnityEngine's camera and renderers: Camera (main, lens, rays, velocity), Material, Renderer kinds, ParticleSystem. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Camera : Behaviour {
        static readonly List<Camera> all = new List<Camera>();
        Vector3 lastPosition;
        bool sampled;

        public float fieldOfView = 60f;
        public float aspect = 16f / 9f;
        public Vector3 velocity { get; private set; }

        public Camera() { all.Add(this); }

        public static Camera main => all.FirstOrDefault(c => c && c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"));

        /// <summary>Called by the engine at the end of each frame.</summary>
        internal static void SampleVelocities() {
            all.RemoveAll(c => c.destroyed);
            foreach (var c in all) {
                if (c.gameObject == null) continue;
                var p = c.transform.position;
                c.velocity = c.sampled && Time.deltaTime > 0 ? (p - c.lastPosition) / Time.deltaTime : Vector3.zero;
                c.lastPosition = p;
                c.sampled = true;
            }
        }

        public Ray ViewportPointToRay(Vector3 position) {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var local = new Vector3((position.x * 2f - 1f) * tan * aspect, (position.y * 2f - 1f) * tan, 1f);
            // Unlike Unity, whose ray starts on the camera's near clip plane, this ray starts at
            // the camera's position, and the z of the viewport point is ignored.
            return new Ray(transform.position, transform.TransformDirection(local).normalized);
        }
    }

    public class Shader : Object {
        /// <summary>
        /// Unity returns null when no shader has the given name, but this stub always returns a new
        /// shader with that name, so a misspelt name is never detected here.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; floats = new Dictionary<string, float>(source.floats); colors = new Dictionary<string, Color>(source.colors); name = source.name; }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string property, Color value) => colors[property] = value;
        public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : Color.white;
        public void SetFloat(string property, float value) => floats[property] = value;
        public void SetInt(string property, int value) => floats[property] = value;

        internal override Object CloneObject() => new Material(this);
    }

    public class Renderer : Component {
        Material materialField;
        public bool enabled { get; set; } = true;
        public Material material { get => materialField ??= new Material((Shader)null); set => materialField = value; }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer {
        Vector3[] points = new Vector3[2];
        public int positionCount { get => points.Length; set => System.Array.Resize(ref points, value); }
        public void SetPositions(Vector3[] positions) { points = (Vector3[])positions.Clone(); }
    }

    public class TrailRenderer : Renderer {
        /// <summary>
        /// Unity removes every point of the trail here, but this stub stores no points, so the call
        /// does nothing.
        /// </summary>
        public void Clear() { }
    }

    public class ParticleSystem : Component {
        public struct Particle {
            public Vector3 position, velocity, rotation3D;
        }
    }
}
