// Stand-in for UnityEngine.Input and KeyCode (Unity engine, not available here): state set by the host between frames.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps key state in sets the host fills between frames. Press marks a key down and held and
    /// releases it at EndFrame, Hold keeps it held until Release, and EndFrame clears the one-frame
    /// down, up, typed text and scroll.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>(), autoRelease = new HashSet<string>();
        static readonly HashSet<string> known;
        static Vector3 mouse, mouseBefore;
        static string typed = "";
        internal static float scroll;

        static Input()
        {
            known = new HashSet<string> { "space", "return", "enter", "escape", "backspace", "tab", "delete", "insert", "home", "end",
                "page up", "page down", "up", "down", "left", "right", "left shift", "right shift", "left ctrl", "right ctrl",
                "left alt", "right alt", "left cmd", "right cmd", "caps lock", "-", "=", "[", "]", ";", "'", ",", ".", "/", "\\", "`" };
            for (char c = 'a'; c <= 'z'; c++) known.Add(c.ToString());
            for (int i = 0; i <= 9; i++) { known.Add(i.ToString()); known.Add("[" + i + "]"); }
            for (int i = 1; i <= 15; i++) known.Add("f" + i);
            for (int i = 0; i <= 6; i++) known.Add("mouse " + i);
        }

        static string Check(string name)
        {
            if (name == null || !known.Contains(name)) throw new ArgumentException("Input Key named: " + name + " is unknown");
            return name;
        }

        public static string KeyName(KeyCode key)
        {
            switch (key)
            {
                case KeyCode.Space: return "space";
                case KeyCode.Return: return "return";
                case KeyCode.KeypadEnter: return "enter";
                case KeyCode.Escape: return "escape";
                case KeyCode.Backspace: return "backspace";
                case KeyCode.Tab: return "tab";
                case KeyCode.Delete: return "delete";
                case KeyCode.LeftShift: return "left shift";
                case KeyCode.RightShift: return "right shift";
                case KeyCode.LeftControl: return "left ctrl";
                case KeyCode.RightControl: return "right ctrl";
                case KeyCode.LeftAlt: return "left alt";
                case KeyCode.RightAlt: return "right alt";
                case KeyCode.UpArrow: return "up";
                case KeyCode.DownArrow: return "down";
                case KeyCode.LeftArrow: return "left";
                case KeyCode.RightArrow: return "right";
                case KeyCode.None: return "";
            }
            if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6) return "mouse " + (key - KeyCode.Mouse0);
            if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9) return ((int)(key - KeyCode.Alpha0)).ToString();
            return key.ToString().ToLowerInvariant();
        }

        public static bool GetKey(string name) { return held.Contains(Check(name)); }
        public static bool GetKeyDown(string name) { return down.Contains(Check(name)); }
        public static bool GetKeyUp(string name) { return up.Contains(Check(name)); }
        public static bool GetKey(KeyCode key) { return held.Contains(KeyName(key)); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(KeyName(key)); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(KeyName(key)); }
        public static bool GetMouseButton(int button) { return held.Contains("mouse " + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains("mouse " + button); }
        public static bool anyKey { get { return held.Count > 0; } }
        public static string inputString { get { return typed; } }
        public static Vector3 mousePosition { get { return mouse; } }

        /// <summary>
        /// Mouse movement is scaled by a fixed 0.1 per pixel rather than by axis settings, and only
        /// these three axes exist, so names such as Horizontal or Vertical throw here though a
        /// default Unity project defines them.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse ScrollWheel": return scroll;
                case "Mouse X": return (mouse.x - mouseBefore.x) * 0.1f;
                case "Mouse Y": return (mouse.y - mouseBefore.y) * 0.1f;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        // ---- host side ----
        internal static void HostPress(string name, bool release)
        {
            Check(name);
            if (!held.Contains(name)) down.Add(name);
            held.Add(name);
            if (release) autoRelease.Add(name);
            if (name == "space") typed += " ";
            else if (name == "return" || name == "enter") typed += "\n";
            else if (name == "backspace") typed += "\b";
            else if (name.Length == 1) typed += held.Contains("left shift") || held.Contains("right shift") ? name.ToUpperInvariant() : name;
        }
        internal static void HostRelease(string name)
        {
            Check(name);
            if (held.Remove(name)) up.Add(name);
        }
        internal static void HostMoveMouse(Vector3 p) { mouse = p; }

        internal static void EndFrame()
        {
            down.Clear(); up.Clear(); typed = ""; scroll = 0; mouseBefore = mouse;
            foreach (var k in autoRelease) if (held.Remove(k)) up.Add(k);
            autoRelease.Clear();
        }
        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); autoRelease.Clear(); typed = ""; scroll = 0;
            mouse = mouseBefore = new Vector3(960, 540, 0);
        }
    }

    /// <summary>
    /// Holds only a subset of Unity's KeyCode members; a key missing from it cannot be named.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Delete = 127, Tab = 9, Return = 13, Escape = 27, Space = 32, KeypadEnter = 271,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }
}
