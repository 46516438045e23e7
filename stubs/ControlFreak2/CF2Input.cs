// Stand-in for Control Freak 2's touch controls (ControlFreak2.CF2Input): axis and button states that
// the start program's commands and the tests set; GetButtonDown is true for one frame after a press.
using System.Collections.Generic;
using UnityEngine;

namespace ControlFreak2
{
    public static class CF2Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> down = new HashSet<string>();

        static CF2Input()
        {
            EngineLoop.FrameEnd += () => down.Clear();
            EngineLoop.ResetHooks += () => { axes.Clear(); held.Clear(); down.Clear(); };
        }

        public static void SetAxis(string name, float value) => axes[name] = value;
        /// <summary>Presses (held) or releases a button; a press is GetButtonDown for the next frame.</summary>
        public static void SetButton(string name, bool pressed)
        {
            if (pressed && held.Add(name)) down.Add(name);
            if (!pressed) held.Remove(name);
        }
        /// <summary>A tap: down for the next frame, not held.</summary>
        public static void Tap(string name) => down.Add(name);

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
    }
}
