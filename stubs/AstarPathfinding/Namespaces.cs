// Part of the A* Pathfinding Project stand-in (not that library). The game's scripts import these
// namespaces without using anything from them; each holds only an internal marker so that it exists.
namespace Pathfinding.Serialization.JsonFx { internal static class NamespaceMarker { } }
namespace Pathfinding.Util { internal static class NamespaceMarker { } }
