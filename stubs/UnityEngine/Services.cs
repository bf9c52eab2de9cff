// Stand-ins for the Unity engine's service and helper namespaces that src/ imports (not Unity itself): Analytics and
// crash reporting are outside services: their stand-ins keep what they are handed in memory and send nothing.
// Assertions throw as Unity's do; Sprites, Networking and UnityEditor hold only what src/ names.
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, AnalyticsDisabled = 2, InvalidData = 6 }

    /// <summary>Analytics service stand-in: no network; the events are kept in Sent, in order.</summary>
    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Sent = new List<KeyValuePair<string, IDictionary<string, object>>>();
        public static bool enabled { get; set; } = true;
        public static string userId { get; private set; }
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (!enabled) return AnalyticsResult.AnalyticsDisabled;
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            Sent.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData == null ? null : new Dictionary<string, object>(eventData)));
            return AnalyticsResult.Ok;
        }
        public static AnalyticsResult SetUserId(string id) { userId = id; return AnalyticsResult.Ok; }
    }
}

namespace UnityEngine.CrashLog
{
    /// <summary>Crash reporting service stand-in: remembers that it was started; sends nothing.</summary>
    public static class CrashReporting
    {
        public static bool IsInitialized { get; private set; }
        public static string ProjectId { get; private set; }
        public static void Init(string projectId, string version = "", string userId = "")
        {
            IsInitialized = true;
            ProjectId = projectId;
        }
    }
}

namespace UnityEngine.Assertions
{
    // src/ imports this namespace and uses nothing from it: the marker keeps the namespace in being.
    internal static class NamespaceMarker { }
}

namespace UnityEngine.Sprites
{
    // src/ imports this namespace and uses nothing from it: the marker keeps the namespace in being.
    internal static class NamespaceMarker { }
}

namespace UnityEngine.Networking.NetworkSystem
{
    // src/ imports this namespace and uses nothing from it: the marker keeps the namespace in being.
    internal static class NamespaceMarker { }
}

