// Part of the RAIN AI stand-in (not the RAIN library). The game's scripts import these RAIN namespaces
// without using anything from them; each holds only an internal marker so that the namespace exists.
namespace RAIN.Action { internal static class NamespaceMarker { } }
namespace RAIN.Animation { internal static class NamespaceMarker { } }
namespace RAIN.BehaviorTrees { internal static class NamespaceMarker { } }
namespace RAIN.Belief { internal static class NamespaceMarker { } }
namespace RAIN.Motion { internal static class NamespaceMarker { } }
namespace RAIN.Navigation { internal static class NamespaceMarker { } }
namespace RAIN.Navigation.Graph { internal static class NamespaceMarker { } }
namespace RAIN.Navigation.NavMesh { internal static class NamespaceMarker { } }
namespace RAIN.Navigation.NavMesh.Wrappers { internal static class NamespaceMarker { } }
namespace RAIN.Navigation.Targets { internal static class NamespaceMarker { } }
namespace RAIN.Perception { internal static class NamespaceMarker { } }
namespace RAIN.Perception.Sensors { internal static class NamespaceMarker { } }
namespace RAIN.Reasoner { internal static class NamespaceMarker { } }
namespace RAIN.Representation { internal static class NamespaceMarker { } }
namespace RAIN.Serialization { internal static class NamespaceMarker { } }
namespace RAIN.Utility { internal static class NamespaceMarker { } }
// Part of the RAIN AI stand-in (not the RAIN library): RainTree is imported by the game without use.
namespace RainTree { internal static class NamespaceMarker { } }
