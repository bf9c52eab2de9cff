// Stand-in for the outside "sequencer" library namespace. It is not that library. The game's scripts
// import the namespace without using anything from it; it holds only an internal marker so that it exists.
namespace sequencer { internal static class NamespaceMarker { } }
