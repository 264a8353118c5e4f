/*
 * Drives the game from a plain-text command script. Run trims each line, drops blank lines and
 * lines starting with #, and takes an optional leading "scene NAME" as the first scene. It then
 * starts the engine and passes each line to Execute until EngineLoop.quitRequested is set. Execute
 * dispatches on the first word: advance time, set simulated input, send a UI event or value to an
 * object that Find locates, or print a snapshot. Snapshots go through output, with numbers in the
 * invariant culture so the text is the same on any locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace quicken.Example {
    /// <summary>
    /// Unity's part: builds the scenes in code, runs the frame loop and reads an input script.
    /// </summary>
    public static class Host {
        /// <summary>
        /// Every dump line goes through this delegate; assigning another one captures the snapshots
        /// instead of printing them to the console.
        /// </summary>
        public static Action<string> output = Console.WriteLine;

        /// <summary>Resets the engine and loads the first scene (Menu unless named).</summary>
        public static void Start(string firstScene = null) {
            EngineLoop.Reset();
            Scenes.Setup();
            SceneManager.LoadScene(firstScene ?? SceneManager.buildScenes[0]);
            // One frame runs before any script line, so the first command acts on a scene that has
            // already been through a frame.
            EngineLoop.Frame();
        }

        public static void Run(IEnumerable<string> lines) {
            // Example: "  wait 2 " becomes "wait 2", while empty lines and "# note" are dropped.
            var script = lines.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToList();
            string first = null;
            // This prefix is honoured only on the first remaining line; anywhere later a "scene"
            // line reaches Execute and throws as an unknown command. Substring(6) strips "scene ".
            if (script.Count > 0 && script[0].StartsWith("scene ")) {
                first = script[0].Substring(6).Trim();
                script.RemoveAt(0);
            }
            Start(first);
            foreach (var line in script) {
                // Once a quit is requested, the rest of the script is skipped.
                if (EngineLoop.quitRequested) break;
                Execute(line);
            }
            if (!EngineLoop.quitRequested) Application.Quit();
        }

        public static void Execute(string line) {
            // RemoveEmptyEntries collapses repeated spaces, so "click  Play  Button" looks up
            // "Play Button".
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A missing argument throws an ArgumentException that quotes the whole line and
            // propagates out of Run.
            string arg(int i) => words.Length > i ? words[i] : throw new ArgumentException($"'{line}': missing argument");
            // The invariant culture makes "0.5" parse on every locale; text that is not a number
            // throws FormatException.
            float num(int i) => float.Parse(arg(i), CultureInfo.InvariantCulture);
            // Object names may hold spaces: a name is the rest of the line, or all but its last word.
            string name(int drop = 0) => string.Join(" ", words.Skip(1).Take(words.Length - 1 - drop));
            var player = ReInput.players.GetSystemPlayer();
            switch (words[0]) {
                case "wait": EngineLoop.Seconds(num(1)); break;
                // The count is truncated, so "frames 2.9" runs 2 frames.
                case "frames": EngineLoop.Frames((int)num(1)); break;
                // Any state word other than "down" releases the key; a key name that is not a
                // KeyCode member throws from Enum.Parse.
                case "key": Input.SetKey(Enum.Parse<KeyCode>(arg(1)), arg(2) == "down"); break;
                case "axis": player.SetAxis((int)Enum.Parse<ActionID>(arg(1)), num(2)); break;
                case "button": player.SetButton((int)Enum.Parse<ActionID>(arg(1)), arg(2) == "down"); break;
                case "click": ExecuteEvents.Click(Find(name())); break;
                case "hover": ExecuteEvents.Hover(Find(name())); break;
                case "drag": ExecuteEvents.Drag(Find(name())); break;
                case "submit": ExecuteEvents.Submit(Find(name())); break;
                // The last word is the value and name(1) drops it: "slider FOV Value 0.5" finds
                // "FOV Value" and sets the Slider on it or its children to 0.5.
                case "slider": Find(name(1)).GetComponentInChildren<Slider>().value = num(words.Length - 1); break;
                case "toggle": Find(name(1)).GetComponentInChildren<Toggle>().isOn = words[words.Length - 1] == "on"; break;
                case "dump": if (words.Length > 1) DumpObject(Find(name())); else Dump(); break;
                case "quit": Application.Quit(); break;
                default: throw new ArgumentException($"unknown command '{line}'");
            }
        }

        /// <summary>An active object by name or by the end of its path ("FOV/Value").</summary>
        public static GameObject Find(string name) {
            // The first active match in SceneObjects order wins. The leading "/" makes a suffix
            // match whole names only, so "FOV/Value" matches "Canvas/FOV/Value" but "Value" does
            // not match an object named "OldValue".
            var go = EngineLoop.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && (g.name == name || ("/" + PathOf(g)).EndsWith("/" + name)));
            return go ?? throw new ArgumentException($"no active object '{name}'");
        }

        public static string PathOf(GameObject go) {
            var path = go.name;
            for (var t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            return path;
        }

        /// <summary>
        /// Gives at most two decimals with trailing zeros dropped: 1.234 gives "1.23" and 2 gives
        /// "2".
        /// </summary>
        static string F(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);
        static string F(Vector3 v) => $"({F(v.x)}, {F(v.y)}, {F(v.z)})";
        static string F(Color c) => "#" + ColorUtility.ToHtmlStringRGBA(c);

        /// <summary>What a player sees of each active object.</summary>
        public static void Dump() {
            var active = SceneManager.GetActiveScene();
            var scenes = Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i)).Select(s => s == active ? s.name + " (active)" : s.name);
            output($"t={F(Time.time)} scenes: {string.Join(", ", scenes)}");
            foreach (var go in EngineLoop.SceneObjects()) {
                if (!go.activeInHierarchy) continue;
                var seen = new List<string>();
                foreach (var c in go.GetComponents<Component>()) {
                    switch (c) {
                        case TMP_Text t: seen.Add($"text=\"{t.text}\""); break;
                        case Image i: seen.Add($"image={F(i.color)} fill={F(i.fillAmount)}"); break;
                        case Slider s: seen.Add($"slider={F(s.value)}"); break;
                        case Toggle t: seen.Add($"toggle={(t.isOn ? "on" : "off")}"); break;
                        // Audio sources appear only while playing and cameras only while enabled.
                        case AudioSource a when a.isPlaying: seen.Add($"playing={a.clip?.name}"); break;
                        case Camera cam when cam.enabled: seen.Add($"camera fov={F(cam.fieldOfView)}"); break;
                    }
                }
                if (go.transform.localScale != Vector3.one) seen.Insert(0, $"scale={F(go.transform.localScale)}");
                output($"  {PathOf(go)} {F(go.transform.position)}{(seen.Count > 0 ? " " + string.Join(" ", seen) : "")}");
            }
        }

        /// <summary>Each component of an object with its public fields and properties.</summary>
        public static void DumpObject(GameObject go) {
            output($"{PathOf(go)} layer={go.layer} tag={go.tag}");
            foreach (var c in go.GetComponents<Component>()) {
                output($"  [{c.GetType().Name}]");
                var t = c.GetType();
                foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance)) output($"    {f.Name} = {Show(() => f.GetValue(c))}");
                // Indexers are skipped because GetValue without index arguments would throw.
                // Properties declared in the UnityEngine namespace are left out so the component's
                // own properties show. Fields get no such filter.
                foreach (var p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0 && p.DeclaringType.Namespace != "UnityEngine")) {
                    output($"    {p.Name} = {Show(() => p.GetValue(c))}");
                }
            }
        }

        /// <summary>
        /// Each getter runs inside try so one failing member prints "&lt;ExceptionType&gt;" instead
        /// of ending the dump. Reflection wraps a getter's exception, so the inner exception names
        /// the real cause.
        /// </summary>
        static string Show(Func<object> get) {
            try {
                var v = get();
                switch (v) {
                    case null: return "null";
                    case float f: return F(f);
                    case Vector3 v3: return F(v3);
                    // A UnityEngine.Object that tests false prints "null" instead of its name.
                    case UnityEngine.Object o: return o ? o.name : "null";
                    // This case must stay ahead of the IEnumerable case, since a string is
                    // enumerable and would otherwise print as a list of characters.
                    case string s: return $"\"{s}\"";
                    // Shows only the first 8 elements, each formatted recursively through Show.
                    case System.Collections.IEnumerable e: return "[" + string.Join(", ", e.Cast<object>().Take(8).Select(x => Show(() => x))) + "]";
                    default: return Convert.ToString(v, CultureInfo.InvariantCulture);
                }
            } catch (Exception e) {
                return $"<{(e.InnerException ?? e).GetType().Name}>";
            }
        }
    }
}
