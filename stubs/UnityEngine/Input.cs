// Stand-in for the Unity engine's Input (not Unity itself): a device with nothing pressed. The host and the tests
// press keys, buttons and axes (Press, Release, PressButton, ReleaseButton, SetAxis, SetMousePosition); a key
// pressed between frames is down during the next frame and held until it is released.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }
    public enum IMECompositionMode { Auto, On, Off }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> s_KeyDown = new Dictionary<KeyCode, int>();
        static readonly Dictionary<KeyCode, int> s_KeyUp = new Dictionary<KeyCode, int>();
        static readonly Dictionary<string, int> s_ButtonDown = new Dictionary<string, int>();
        static readonly Dictionary<string, int> s_ButtonUp = new Dictionary<string, int>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static readonly Dictionary<string, KeyCode> s_Names = BuildNames();
        static string s_InputString = "";
        static int s_InputStringFrame = -1;

        static Dictionary<string, KeyCode> BuildNames()
        {
            var d = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) d[k.ToString()] = k;
            for (int i = 0; i < 10; i++) { d[i.ToString()] = KeyCode.Alpha0 + i; d["[" + i + "]"] = KeyCode.Keypad0 + i; }
            string[,] named = { { "up", "UpArrow" }, { "down", "DownArrow" }, { "left", "LeftArrow" }, { "right", "RightArrow" }, { "left shift", "LeftShift" }, { "right shift", "RightShift" },
                { "left ctrl", "LeftControl" }, { "right ctrl", "RightControl" }, { "left alt", "LeftAlt" }, { "right alt", "RightAlt" }, { "enter", "Return" }, { "return", "Return" },
                { "escape", "Escape" }, { "space", "Space" }, { "backspace", "Backspace" }, { "tab", "Tab" }, { "page up", "PageUp" }, { "page down", "PageDown" },
                { "mouse 0", "Mouse0" }, { "mouse 1", "Mouse1" }, { "mouse 2", "Mouse2" } };
            for (int i = 0; i < named.GetLength(0); i++) d[named[i, 0]] = (KeyCode)Enum.Parse(typeof(KeyCode), named[i, 1]);
            return d;
        }
        static KeyCode Parse(string name)
        {
            if (name != null && s_Names.TryGetValue(name.Trim(), out var k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        // ---- the device's part: pressing ----
        public static void Press(KeyCode key) { if (!s_KeyDown.ContainsKey(key)) { s_KeyDown[key] = Time.frameCount + 1; s_KeyUp.Remove(key); } }
        public static void Release(KeyCode key) { if (s_KeyDown.Remove(key)) s_KeyUp[key] = Time.frameCount + 1; }
        public static void PressButton(string button) { if (!s_ButtonDown.ContainsKey(button)) { s_ButtonDown[button] = Time.frameCount + 1; s_ButtonUp.Remove(button); } }
        public static void ReleaseButton(string button) { if (s_ButtonDown.Remove(button)) s_ButtonUp[button] = Time.frameCount + 1; }
        public static void SetAxis(string axis, float value) { s_Axes[axis] = Mathf.Clamp(value, -1f, 1f); }
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }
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
        public static bool GetKey(string name) { return GetKey(Parse(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(Parse(name)); }
        public static bool GetButton(string buttonName) { return s_ButtonDown.TryGetValue(buttonName, out var f) && f <= Time.frameCount; }
        public static bool GetButtonDown(string buttonName) { return s_ButtonDown.TryGetValue(buttonName, out var f) && f == Time.frameCount; }
        public static bool GetButtonUp(string buttonName) { return s_ButtonUp.TryGetValue(buttonName, out var f) && f == Time.frameCount; }
        public static float GetAxis(string axisName) { return s_Axes.TryGetValue(axisName, out var v) ? v : 0f; }
        public static float GetAxisRaw(string axisName) { var v = GetAxis(axisName); return v > 0f ? 1f : v < 0f ? -1f : 0f; }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static bool anyKey { get { return s_KeyDown.Values.Any(f => f <= Time.frameCount) || s_ButtonDown.Values.Any(f => f <= Time.frameCount); } }
        public static bool anyKeyDown { get { return s_KeyDown.Values.Any(f => f == Time.frameCount) || s_ButtonDown.Values.Any(f => f == Time.frameCount); } }
        public static string inputString { get { return s_InputStringFrame == Time.frameCount ? s_InputString : ""; } }
        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static bool mousePresent { get { return true; } }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
        public static bool touchSupported { get { return false; } }
        public static bool multiTouchEnabled { get; set; }
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static string compositionString { get { return ""; } }
        public static IMECompositionMode imeCompositionMode { get; set; }
        public static Vector2 compositionCursorPos { get; set; }
        public static string[] GetJoystickNames() { return new string[0]; }
        public static void ResetInputAxes() { s_Axes.Clear(); }
    }
}
