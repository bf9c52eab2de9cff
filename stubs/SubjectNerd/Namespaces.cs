// Stand-in for SubjectNerd's inspector utilities (SubjectNerd.Utilities). It is not that library. The
// game's scripts import the namespace without using anything from it; it holds only an internal marker
// so that it exists.
namespace SubjectNerd.Utilities { internal static class NamespaceMarker { } }
