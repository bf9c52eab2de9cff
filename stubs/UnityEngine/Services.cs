// Stand-ins for the Unity engine's service and helper namespaces that src/ imports (not Unity itself): Analytics and
// crash reporting are outside services: their stand-ins keep what they are handed in memory and send nothing.
// Assertions throw as Unity's do; Sprites, Networking and UnityEditor hold only what src/ names.
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }
    public enum Gender { Male, Female, Unknown }

    /// <summary>Analytics service stand-in: no network; the events are kept in Sent, in order.</summary>
    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Sent = new List<KeyValuePair<string, IDictionary<string, object>>>();
        public static bool enabled { get; set; } = true;
        public static bool limitUserTracking { get; set; }
        public static string userId { get; private set; }
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            return CustomEvent(customEventName, (IDictionary<string, object>)null);
        }
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (!enabled) return AnalyticsResult.AnalyticsDisabled;
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            Sent.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData == null ? null : new Dictionary<string, object>(eventData)));
            return AnalyticsResult.Ok;
        }
        public static AnalyticsResult CustomEvent(string customEventName, Vector3 position)
        {
            return CustomEvent(customEventName, new Dictionary<string, object> { { "x", position.x }, { "y", position.y }, { "z", position.z } });
        }
        public static AnalyticsResult SetUserId(string id) { userId = id; return AnalyticsResult.Ok; }
        public static AnalyticsResult SetUserGender(Gender gender) { return AnalyticsResult.Ok; }
        public static AnalyticsResult SetUserBirthYear(int birthYear) { return AnalyticsResult.Ok; }
        public static AnalyticsResult Transaction(string productId, decimal amount, string currency) { return AnalyticsResult.Ok; }
        public static AnalyticsResult FlushEvents() { return AnalyticsResult.Ok; }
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
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage ?? message) { }
    }
    public static class Assert
    {
        public static bool raiseExceptions { get; set; } = true;
        static void Fail(string message, string userMessage)
        {
            if (raiseExceptions) throw new AssertionException(message, userMessage);
            Debug.LogAssertion(userMessage ?? message);
        }
        public static void IsTrue(bool condition, string message = null) { if (!condition) Fail("Value was False", message); }
        public static void IsFalse(bool condition, string message = null) { if (condition) Fail("Value was True", message); }
        public static void IsNull(object value, string message = null) { if (!(value == null || (value is Object o && !o))) Fail("Value was not Null", message); }
        public static void IsNotNull(object value, string message = null) { if (value == null || (value is Object o && !o)) Fail("Value was Null", message); }
        public static void AreEqual<T>(T expected, T actual, string message = null) { if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are not equal", message); }
        public static void AreNotEqual<T>(T expected, T actual, string message = null) { if (EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are equal", message); }
        public static void AreApproximatelyEqual(float expected, float actual, float tolerance = 1E-05f, string message = null) { if (Math.Abs(expected - actual) > tolerance) Fail("Values are not close enough", message); }
    }
}

namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        public static Vector4 GetOuterUV(Sprite sprite) { return new Vector4(0, 0, 1, 1); }
        public static Vector4 GetInnerUV(Sprite sprite) { return new Vector4(0, 0, 1, 1); }
        public static Vector4 GetPadding(Sprite sprite) { return Vector4.zero; }
        public static Vector2 GetMinSize(Sprite sprite) { return sprite != null ? sprite.rect.size : Vector2.zero; }
    }
}

namespace UnityEngine.Networking.NetworkSystem
{
    public class IntegerMessage { public int value; public IntegerMessage() { } public IntegerMessage(int v) { value = v; } }
    public class StringMessage { public string value; public StringMessage() { } public StringMessage(string v) { value = v; } }
}

namespace UnityEditor
{
    public static class EditorApplication { public static bool isPlaying { get { return true; } } }
}
