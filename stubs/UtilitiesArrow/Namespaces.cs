// Stand-in for the outside Utilities.Arrow library namespace. It is not that library. The game's scripts
// import the namespace without using anything from it; it holds only an internal marker so that it exists.
namespace Utilities.Arrow { internal static class NamespaceMarker { } }
