// Stand-in for UnityEngine's static services: Time, Application, PlayerPrefs, Debug, Input, Cursor, Screen, ScreenCapture, Gizmos.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
    public static class Time {
        static float scaledTime, frameDelta, unscaledFrameDelta;
        public static float time => EngineLoop.inFixedStep ? fixedTime : scaledTime;
        public static float deltaTime => EngineLoop.inFixedStep ? fixedDeltaTime : frameDelta;
        public static float unscaledDeltaTime => unscaledFrameDelta;
        public static float unscaledTime { get; private set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt) {
            frameCount++;
            unscaledFrameDelta = dt;
            frameDelta = dt * timeScale;
            scaledTime += frameDelta;
            unscaledTime += dt;
        }
        internal static void ResetClock() {
            scaledTime = frameDelta = unscaledFrameDelta = 0; unscaledTime = 0; fixedTime = 0; frameCount = 0;
            timeScale = 1f; fixedDeltaTime = 0.02f;
        }
    }

    public static class Application {
        /// <summary>The folder comes from the QUICKEN_DATA_DIR environment variable when it is set.</summary>
        public static string persistentDataPath {
            get {
                var dir = Environment.GetEnvironmentVariable("QUICKEN_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "quicken");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static void Quit() => EngineLoop.Quit();
        /// <summary>
        /// Only prints the address to the console, where Unity would open it in the system's
        /// default browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine($"[OpenURL] {url}");
    }

    public static class PlayerPrefs {
        static Dictionary<string, JsonElement> values;
        static string file => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, JsonElement> Values {
            get {
                if (values == null) {
                    values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }
        internal static void Reload() => values = null;
        /// <summary>
        /// Every Set rewrites the whole file at once in this stub, while Unity keeps the change in
        /// memory until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object v) { Values[key] = JsonSerializer.SerializeToElement(v); Save(); }
        public static void Save() => File.WriteAllText(file, JsonSerializer.Serialize(Values));

        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetInt(string key, int value) => Set(key, value);
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine($"Warning: {message}");
        public static void LogError(object message) => Console.WriteLine($"Error: {message}");
        public static void LogException(Exception exception) => Console.WriteLine($"Exception: {exception}");
        /// <summary>
        /// Draws nothing in this stub, where Unity shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
    }

    public enum KeyCode {
        None, Backspace, Tab, Return, Escape, Space, Delete,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0, Mouse1, Mouse2
    }

    public static class Input {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        /// <summary>Stand-in only: the host presses and releases keys; edges show from the next frame.</summary>
        public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
        internal static void BeginFrame() {
            before.Clear(); before.UnionWith(now);
            now.Clear(); now.UnionWith(held);
        }
        internal static void ResetKeys() { held.Clear(); now.Clear(); before.Clear(); }
        public static bool GetKey(KeyCode key) => now.Contains(key);
        public static bool GetKeyDown(KeyCode key) => now.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !now.Contains(key) && before.Contains(key);
    }

    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor {
        public static CursorLockMode lockState { get; set; }
    }

    public static class ScreenCapture {
        /// <summary>There is no renderer: the file written is a blank 1x1 PNG.</summary>
        public static void CaptureScreenshot(string filename) {
            var png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
            var dir = Path.GetDirectoryName(Path.GetFullPath(filename));
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(filename, png);
            Console.WriteLine($"[Screenshot] {filename}");
        }
    }

    public static class Gizmos {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        /// <summary>
        /// All draw calls here have empty bodies and color and matrix are only stored, whereas
        /// Unity renders gizmos in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
