// Stand-in for Dreamteck Splines (Dreamteck.Splines). It is not Dreamteck Splines. The game's scripts
// import the namespace without using anything from it; it holds only an internal marker so that it exists.
namespace Dreamteck.Splines { internal static class NamespaceMarker { } }
