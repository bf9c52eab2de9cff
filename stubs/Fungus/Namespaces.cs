// Stand-in for the Fungus storytelling library. It is not Fungus. The game's scripts import the namespace
// without using anything from it; it holds only an internal marker so that it exists.
namespace Fungus { internal static class NamespaceMarker { } }
