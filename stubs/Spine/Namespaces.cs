// Stand-in for the Spine runtime (Spine.Unity). It is not the Spine runtime. The game's scripts import
// the namespace without using anything from it; it holds only an internal marker so that it exists.
namespace Spine.Unity { internal static class NamespaceMarker { } }
