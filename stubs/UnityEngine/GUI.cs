// Stand-in for the Unity engine's immediate-mode GUI (not Unity itself): nothing calls OnGUI here, so buttons are
// never pressed and text fields keep the text they are given.
namespace UnityEngine
{
    public static class GUI
    {
        public static bool Button(Rect position, string text) { return false; }
        public static string TextField(Rect position, string text) { return text; }
    }
    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
    }
    public sealed class GUILayoutOption { }
    /// <summary>The legacy screen-space texture: keeps its inset; a point hits it when it lies inside.</summary>
    public sealed class GUITexture : Behaviour
    {
        public Rect pixelInset { get; set; }
        public bool HitTest(Vector3 screenPosition) { return pixelInset.Contains(screenPosition); }
        public bool HitTest(Vector3 screenPosition, Camera camera) { return HitTest(screenPosition); }
    }
}
