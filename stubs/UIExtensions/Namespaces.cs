// Stand-in for the Unity UI Extensions library (UnityEngine.UI.Extensions). It is not that library. The
// game's scripts import the namespace without using anything from it; it holds only an internal marker
// so that it exists.
namespace UnityEngine.UI.Extensions { internal static class NamespaceMarker { } }
