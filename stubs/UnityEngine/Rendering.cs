// Stand-in for UnityEngine's camera and renderers: Camera (main, lens, rays, velocity), Material, Renderer kinds, ParticleSystem. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum CameraType { Game = 1, SceneView = 2 }

    public class Camera : Behaviour {
        static readonly List<Camera> all = new List<Camera>();
        Vector3 lastPosition;
        bool sampled;

        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float aspect = 16f / 9f;
        public CameraType cameraType = CameraType.Game;
        public Vector3 velocity { get; private set; }

        public Camera() { all.Add(this); }

        public static Camera main => all.FirstOrDefault(c => c && c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"));
        public static Camera current => null;
        public static Camera[] allCameras => all.Where(c => c && c.isActiveAndEnabled).ToArray();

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
            return new Ray(transform.position, transform.TransformDirection(local).normalized);
        }
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        public Vector3 WorldToViewportPoint(Vector3 position) {
            var local = transform.InverseTransformPoint(position);
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (Mathf.Approximately(local.z, 0)) return new Vector3(0.5f, 0.5f, 0);
            return new Vector3(local.x / (local.z * tan * aspect) * 0.5f + 0.5f, local.y / (local.z * tan) * 0.5f + 0.5f, local.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    public class Shader : Object {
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
        public float GetFloat(string property) => floats.TryGetValue(property, out var f) ? f : 0f;
        public void SetInt(string property, int value) => floats[property] = value;
        public int GetInt(string property) => (int)GetFloat(property);
        public bool HasProperty(string property) => floats.ContainsKey(property) || colors.ContainsKey(property);
        /// <summary>Stand-in only: the properties set, for the host's dump.</summary>
        public IEnumerable<KeyValuePair<string, float>> floatProperties => floats;

        internal override Object CloneObject() => new Material(this);
    }

    public class Renderer : Component {
        Material materialField;
        public bool enabled { get; set; } = true;
        public Material material { get => materialField ??= new Material((Shader)null); set => materialField = value; }
        public Material sharedMaterial { get => material; set => material = value; }
        public Material[] materials { get => new[] { material }; set => material = value.Length > 0 ? value[0] : null; }
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer {
        Vector3[] points = new Vector3[2];
        public bool useWorldSpace = true;
        public float startWidth = 1f, endWidth = 1f, widthMultiplier = 1f;
        public Color startColor = Color.white, endColor = Color.white;
        public int positionCount { get => points.Length; set => System.Array.Resize(ref points, value); }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
        public void SetPositions(Vector3[] positions) { points = (Vector3[])positions.Clone(); }
    }

    public class TrailRenderer : Renderer {
        public float time = 5f;
        public bool emitting = true;
        public float startWidth = 1f, endWidth = 1f, widthMultiplier = 1f;
        public Color startColor = Color.white, endColor = Color.white;
        public void Clear() { }
    }

    public class ParticleSystem : Component {
        public struct Particle {
            public Vector3 position, velocity, rotation3D;
        }
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Clear() { }
        public void Emit(int count) { }
    }
}
