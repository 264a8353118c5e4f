using System;
using System.IO;
using System.Linq;
using System.Reflection;
using quicken.Example;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace quicken.Tests {
    /// <summary>
    /// Plays the game through the example host, with a scratch persistent-data folder and the
    /// printed log captured.
    /// </summary>
    public abstract class GameTest : IDisposable {
        protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "quicken-test-" + Guid.NewGuid().ToString("N"));
        readonly StringWriter log = new StringWriter();
        readonly TextWriter console = Console.Out;

        protected GameTest() {
            Directory.CreateDirectory(dataDir);
            Environment.SetEnvironmentVariable("QUICKEN_DATA_DIR", dataDir);
            Console.SetOut(log);
        }

        public void Dispose() {
            Console.SetOut(console);
            Directory.Delete(dataDir, true);
        }

        protected string Log => log.ToString();

        /// <summary>The game's static fields as the program starts: restored before each run.</summary>
        static readonly (FieldInfo field, object value)[] statics = typeof(ServiceLocator).Assembly.GetTypes()
            .Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly)
            .Select(f => (f, f.GetValue(null))).ToArray();

        /// <summary>A new run of the program: the game's statics as a fresh start leaves them (collections empty again), then the first scene.</summary>
        protected void Start(string scene = null) {
            foreach (var (field, value) in statics) {
                field.SetValue(null, value is System.Collections.ICollection ? Activator.CreateInstance(value.GetType()) : value);
            }
            Host.Start(scene);
        }

        protected static void Run(params string[] lines) {
            foreach (var line in lines) Host.Execute(line);
        }

        protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        protected static string[] LoadedScenes() =>
            Enumerable.Range(0, UnityEngine.SceneManagement.SceneManager.sceneCount).Select(i => UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name).ToArray();
    }
}
