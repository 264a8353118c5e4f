// Stand-in for Rewired (input package), written to run the game's scripts without the real package.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum UpdateLoopType { Update, FixedUpdate, OnGUI }

    public enum InputActionEventType
    {
        Update, ButtonJustPressed, ButtonPressed, ButtonJustReleased, ButtonReleased, AxisActive, AxisInactive
    }

    public struct InputActionEventData
    {
        public int playerId;
        public int actionId;
        public UpdateLoopType updateLoop;
        public InputActionEventType eventType;
    }

    public static class ReInput
    {
        public sealed class PlayerHelper
        {
            public Player GetSystemPlayer() => ReInput.SystemPlayer;
        }

        static readonly PlayerHelper helper = new PlayerHelper();
        static Player systemPlayer;
        static bool hooked;

        public static PlayerHelper players { get { Hook(); return helper; } }

        static Player SystemPlayer
        {
            get
            {
                Hook();
                if (systemPlayer == null) systemPlayer = new Player(9999999, "SYSTEM");
                return systemPlayer;
            }
        }

        static void Hook()
        {
            if (hooked) return;
            hooked = true;
            EngineLoop.onEarlyUpdate += OnEarlyUpdate;
            EngineLoop.onReset += OnReset;
        }

        static void OnEarlyUpdate() => systemPlayer?.Tick();

        static void OnReset()
        {
            EngineLoop.onEarlyUpdate -= OnEarlyUpdate;
            EngineLoop.onReset -= OnReset;
            hooked = false;
            systemPlayer = null;
        }
    }

    public class Player
    {
        struct Handler
        {
            public Action<InputActionEventData> callback;
            public UpdateLoopType updateLoop;
            public InputActionEventType eventType;
            public int actionId;
        }

        public readonly int id;
        public readonly string name;

        readonly Dictionary<int, float> axes = new Dictionary<int, float>();
        readonly HashSet<int> held = new HashSet<int>();
        HashSet<int> current = new HashSet<int>();
        HashSet<int> previous = new HashSet<int>();
        readonly List<Handler> handlers = new List<Handler>();

        public Player(int id, string name) { this.id = id; this.name = name; }

        /// <summary>
        /// Axes and buttons hold only what SetAxis and SetButton put in; nothing is read from
        /// devices or from a Rewired configuration, and an axis never set reads 0.
        /// </summary>
        public float GetAxis(int actionId) => axes.TryGetValue(actionId, out var v) ? v : 0f;
        public Vector2 GetAxis2D(int xActionId, int yActionId) => new Vector2(GetAxis(xActionId), GetAxis(yActionId));
        public bool GetButton(int actionId) => current.Contains(actionId);
        public bool GetButtonDown(int actionId) => current.Contains(actionId) && !previous.Contains(actionId);
        public bool GetButtonUp(int actionId) => !current.Contains(actionId) && previous.Contains(actionId);

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, int actionId)
        {
            handlers.Add(new Handler { callback = callback, updateLoop = updateLoop, eventType = eventType, actionId = actionId });
        }

        public void RemoveInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, int actionId)
        {
            handlers.RemoveAll(h => h.callback == callback && h.updateLoop == updateLoop && h.eventType == eventType && h.actionId == actionId);
        }

        // Host-side (stand-in only): set the input state; buttons take effect at the next frame start.
        public void SetAxis(int actionId, float value) => axes[actionId] = value;
        public void SetButton(int actionId, bool down) { if (down) held.Add(actionId); else held.Remove(actionId); }

        internal void Tick()
        {
            previous = current;
            current = new HashSet<int>(held);
            foreach (var h in handlers.ToArray())
            {
                // Handlers registered for FixedUpdate or OnGUI are kept but never fired here,
                // while Rewired fires them in those loops.
                if (h.updateLoop != UpdateLoopType.Update) continue;
                bool fire;
                switch (h.eventType)
                {
                    case InputActionEventType.Update: fire = true; break;
                    case InputActionEventType.ButtonJustPressed: fire = GetButtonDown(h.actionId); break;
                    case InputActionEventType.ButtonJustReleased: fire = GetButtonUp(h.actionId); break;
                    case InputActionEventType.ButtonPressed: fire = GetButton(h.actionId); break;
                    case InputActionEventType.ButtonReleased: fire = !GetButton(h.actionId); break;
                    case InputActionEventType.AxisActive: fire = GetAxis(h.actionId) != 0f; break;
                    case InputActionEventType.AxisInactive: fire = GetAxis(h.actionId) == 0f; break;
                    default: fire = false; break;
                }
                if (!fire || !handlers.Contains(h)) continue;
                h.callback(new InputActionEventData { playerId = id, actionId = h.actionId, updateLoop = h.updateLoop, eventType = h.eventType });
            }
        }
    }
}

namespace Rewired.Dev
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdFieldInfo : Attribute
    {
        public string categoryName { get; set; }
        public string friendlyName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class PlayerIdFieldInfo : Attribute
    {
        public string friendlyName { get; set; }
    }
}
