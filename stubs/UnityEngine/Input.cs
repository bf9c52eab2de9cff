// Stand-in for the Unity engine's Input (not Unity itself): a device with nothing pressed. The host and the tests
// press keys, buttons and axes (Press, Release, PressButton, ReleaseButton, SetAxis, SetMousePosition); a key
// pressed between frames is down during the next frame and held until it is released; Backspace also types its
// character ('\b') into that frame's inputString, as a keyboard does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began }
    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> s_KeyDown = new Dictionary<KeyCode, int>();
        static readonly Dictionary<KeyCode, int> s_KeyUp = new Dictionary<KeyCode, int>();
        static readonly Dictionary<string, int> s_ButtonDown = new Dictionary<string, int>();
        static readonly Dictionary<string, int> s_ButtonUp = new Dictionary<string, int>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static string s_InputString = "";
        static int s_InputStringFrame = -1;

        // ---- the device's part: pressing ----
        public static void Press(KeyCode key)
        {
            if (s_KeyDown.ContainsKey(key)) return;
            s_KeyDown[key] = Time.frameCount + 1;
            s_KeyUp.Remove(key);
            if (key == KeyCode.Backspace) Type((s_InputStringFrame == Time.frameCount + 1 ? s_InputString : "") + "\b");
        }
        public static void Release(KeyCode key) { if (s_KeyDown.Remove(key)) s_KeyUp[key] = Time.frameCount + 1; }
        public static void PressButton(string button) { if (!s_ButtonDown.ContainsKey(button)) { s_ButtonDown[button] = Time.frameCount + 1; s_ButtonUp.Remove(button); } }
        public static void ReleaseButton(string button) { if (s_ButtonDown.Remove(button)) s_ButtonUp[button] = Time.frameCount + 1; }
        public static void SetAxis(string axis, float value) { s_Axes[axis] = Mathf.Clamp(value, -1f, 1f); }
        public static void Type(string text) { s_InputString = text; s_InputStringFrame = Time.frameCount + 1; }
        internal static void Reset()
        {
            s_KeyDown.Clear(); s_KeyUp.Clear(); s_ButtonDown.Clear(); s_ButtonUp.Clear(); s_Axes.Clear();
            s_InputString = ""; s_InputStringFrame = -1; mousePosition = Vector3.zero; mouseScrollDelta = Vector2.zero;
        }

        // ---- reading ----
        public static bool GetKey(KeyCode key) { return s_KeyDown.TryGetValue(key, out var f) && f <= Time.frameCount; }
        public static bool GetKeyDown(KeyCode key) { return s_KeyDown.TryGetValue(key, out var f) && f == Time.frameCount; }
        public static bool GetKeyUp(KeyCode key) { return s_KeyUp.TryGetValue(key, out var f) && f == Time.frameCount; }
        /// <summary>
        /// An axis that was never set gives 0 here, and a set value is returned at once; Unity
        /// instead throws ArgumentException for an axis missing from the Input Manager and smooths
        /// keyboard axes over time.
        /// </summary>
        public static float GetAxis(string axisName) { return s_Axes.TryGetValue(axisName, out var v) ? v : 0f; }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool anyKey { get { return s_KeyDown.Values.Any(f => f <= Time.frameCount) || s_ButtonDown.Values.Any(f => f <= Time.frameCount); } }
        public static bool anyKeyDown { get { return s_KeyDown.Values.Any(f => f == Time.frameCount) || s_ButtonDown.Values.Any(f => f == Time.frameCount); } }
        public static string inputString { get { return s_InputStringFrame == Time.frameCount ? s_InputString : ""; } }
        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta { get; set; }
        /// <summary>
        /// Always an empty array here, unlike Unity, which returns the touches active in the
        /// current frame.
        /// </summary>
        public static Touch[] touches { get { return new Touch[0]; } }
    }
}
