// Stand-in for the Unity engine's Application, Debug, Time, PlayerPrefs, Screen, Cursor, QualitySettings,
// RenderSettings and SystemInfo (not Unity itself). Time advances by a fixed step per frame; PlayerPrefs are kept
// in a file under Application.persistentDataPath; Debug writes to the console.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, PS4 = 25, XboxOne = 27, Switch = 32 }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum ThreadPriority { Low, BelowNormal, Normal, High = 4 }

    public static class Application
    {
        public static string companyName { get; set; } = "DefaultCompany";
        public static string productName { get; set; } = "Calberix";
        public static string version { get; set; } = "1.0";
        /// <summary>
        /// This stub always reports the same fixed engine version string, whereas Unity reports the
        /// version of the engine that is running.
        /// </summary>
        public static string unityVersion { get { return "5.6.0f3"; } }
        public static string identifier { get { return "com." + companyName + "." + productName; } }
        /// <summary>
        /// These are fixed in this stub: it always claims to be playing, never in the editor, and
        /// never on a mobile or console platform, whereas Unity reports the real context.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool isConsolePlatform { get { return false; } }
        public static bool isFocused { get; set; } = true;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        /// <summary>
        /// This stub always reports LinuxPlayer, whereas Unity reports the platform it actually
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>
        /// This stub always reports NotReachable, whereas Unity reports the device's actual network
        /// state.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string temporaryCachePath { get { return Path.Combine(Path.GetTempPath(), companyName, productName); } }
        public static string persistentDataPath
        {
            get
            {
                var home = Environment.GetEnvironmentVariable("HOME");
                if (string.IsNullOrEmpty(home)) home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                var p = Path.Combine(home, ".config", "unity3d", companyName, productName);
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>Set once the game asks to quit; the host stops its loop then.</summary>
        public static bool quitRequested { get; private set; }
        /// <summary>
        /// In this stub, Quit only sets quitRequested and raises quitting, leaving the host to end
        /// its loop, whereas a Unity player shuts the application down.
        /// </summary>
        public static void Quit() { quitRequested = true; quitting?.Invoke(); }
        public static event Action quitting;
        /// <summary>
        /// This stub only logs the URL, whereas Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static bool CanStreamedLevelBeLoaded(string levelName) { return SceneManagement.SceneManager.IsRegistered(levelName); }
        public static bool CanStreamedLevelBeLoaded(int levelIndex) { return levelIndex >= 0 && levelIndex < SceneManagement.SceneManager.sceneCountInBuildSettings; }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// This stub always passes an empty stack trace to listeners, whereas Unity passes the
        /// stack trace of the logged message.
        /// </summary>
        internal static void Log(string message, LogType type) { logMessageReceived?.Invoke(message, "", type); }

        // Unity 4 level API, which some scripts still call.
        public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
        public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
        public static AsyncOperation LoadLevelAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name); }
        public static int levelCount { get { return SceneManagement.SceneManager.sceneCountInBuildSettings; } }

        internal static void Reset() { quitRequested = false; }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        public static bool developerConsoleVisible { get; set; }
        /// <summary>Whether Debug writes to the console (the host turns it on; tests may turn it off).</summary>
        public static bool WriteToConsole { get; set; } = true;
        static void Write(LogType type, object message)
        {
            var text = message == null ? "Null" : message.ToString();
            if (WriteToConsole) (type == LogType.Log ? Console.Out : Console.Error).WriteLine((type == LogType.Log ? "" : type + ": ") + text);
            Application.Log(text, type);
        }
        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// The context object is ignored in this stub, whereas in the Unity editor it links the
        /// message to that object.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
        public static void LogAssertion(object message) { Write(LogType.Assert, message); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message); }
        /// <summary>
        /// DrawLine, DrawRay, Break and ClearDeveloperConsole have empty bodies in this stub, so
        /// nothing is drawn or paused, whereas Unity draws gizmo lines and pauses the editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
        public static void Break() { }
        public static void ClearDeveloperConsole() { }
    }

    public static class Time
    {
        static float s_Time, s_Unscaled, s_Delta, s_UnscaledDelta, s_FixedTime, s_LevelLoad;
        static int s_Frame;
        static bool s_InFixed;
        public static float timeScale { get; set; } = 1f;
        public static float time { get { return s_InFixed ? s_FixedTime : s_Time; } }
        public static float unscaledTime { get { return s_Unscaled; } }
        /// <summary>
        /// In this stub this clock advances by Engine.FrameTime each frame rather than by
        /// wall-clock time, so it equals unscaledTime, whereas Unity measures real time.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_Unscaled; } }
        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_Delta; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDelta; } }
        /// <summary>
        /// This stub applies no smoothing and returns the raw scaled frame delta.
        /// </summary>
        public static float smoothDeltaTime { get { return s_Delta; } }
        public static float fixedDeltaTime { get; set; } = Engine.FrameTime;
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
        public static float fixedTime { get { return s_FixedTime; } }
        /// <summary>
        /// In this stub this returns the current unscaled time rather than the value at the start
        /// of the latest fixed step, as Unity does.
        /// </summary>
        public static float fixedUnscaledTime { get { return s_Unscaled; } }
        /// <summary>
        /// This stub stores the value but Advance never caps the delta with it, whereas Unity
        /// clamps deltaTime to maximumDeltaTime.
        /// </summary>
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount { get { return s_Frame; } }
        /// <summary>
        /// This stub counts every frame as rendered, so the value always equals frameCount.
        /// </summary>
        public static int renderedFrameCount { get { return s_Frame; } }
        public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoad; } }
        /// <summary>
        /// This stub stores the value but Advance ignores it, whereas Unity fixes the step to
        /// 1/captureFramerate when the value is greater than zero.
        /// </summary>
        public static int captureFramerate { get; set; }
        public static bool inFixedTimeStep { get { return s_InFixed; } }

        internal static void Advance()
        {
            s_Frame++;
            s_UnscaledDelta = Engine.FrameTime;
            s_Unscaled += s_UnscaledDelta;
            s_Delta = Engine.FrameTime * timeScale;
            s_Time += s_Delta;
        }
        internal static void BeginFixed() { s_InFixed = true; s_FixedTime = s_Time; }
        internal static void EndFixed() { s_InFixed = false; }
        internal static void LevelLoaded() { s_LevelLoad = s_Time; }
        internal static void Reset()
        {
            s_Time = s_Unscaled = s_Delta = s_UnscaledDelta = s_FixedTime = s_LevelLoad = 0f;
            s_Frame = 0; s_InFixed = false; timeScale = 1f; fixedDeltaTime = Engine.FrameTime;
        }
    }

    /// <summary>Kept in a file (PlayerPrefs.txt) under Application.persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, KeyValuePair<char, string>> s_Values;
        static string s_File;

        static Dictionary<string, KeyValuePair<char, string>> Values
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (s_Values != null && s_File == file) return s_Values;
                s_File = file;
                s_Values = new Dictionary<string, KeyValuePair<char, string>>();
                if (File.Exists(file))
                    foreach (var line in File.ReadAllLines(file))
                    {
                        var parts = line.Split('\t');
                        if (parts.Length == 3 && parts[0].Length == 1) s_Values[Unescape(parts[1])] = new KeyValuePair<char, string>(parts[0][0], Unescape(parts[2]));
                    }
                return s_Values;
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }
        static void Set(string key, char type, string value) { Values[key] = new KeyValuePair<char, string>(type, value); Save(); }

        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out var v) && v.Key == 'i' ? int.Parse(v.Value, CultureInfo.InvariantCulture) : defaultValue;
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out var v) && v.Key == 'f' ? float.Parse(v.Value, CultureInfo.InvariantCulture) : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out var v) && v.Key == 's' ? v.Value : defaultValue;
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Values) sb.Append(kv.Value.Key).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.Value)).Append('\n');
            File.WriteAllText(s_File, sb.ToString());
        }
        /// <summary>Forgets what is in memory: the next read comes from the file again.</summary>
        internal static void Reload() { s_Values = null; }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

    /// <summary>A plain 1920x1080 display: SetResolution changes the numbers.</summary>
    public static class Screen
    {
        static readonly Resolution[] s_Resolutions =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1366, height = 768, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        /// <summary>
        /// This stub always reports 96 dpi, whereas Unity reports the real display density.
        /// </summary>
        public static float dpi { get { return 96f; } }
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static Resolution[] resolutions { get { return (Resolution[])s_Resolutions.Clone(); } }
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Landscape;
        public static bool showCursor { get { return Cursor.visible; } set { Cursor.visible = value; } }
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
        /// <summary>
        /// In this stub the preferred refresh rate is dropped, and currentResolution always reports
        /// 60 Hz.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen, int preferredRefreshRate) { SetResolution(w, h, fullscreen); }
        public static void SetResolution(int w, int h, FullScreenMode mode) { width = w; height = h; fullScreenMode = mode; fullScreen = mode != FullScreenMode.Windowed; }
    }

    public enum CursorLockMode { None, Locked, Confined }
    public enum CursorMode { Auto, ForceSoftware }
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        /// <summary>
        /// SetCursor has an empty body in this stub, so the cursor image never changes, whereas
        /// Unity swaps the cursor image.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public enum ShadowQuality { Disable, HardOnly, All }
    public enum ShadowResolution { Low, Medium, High, VeryHigh }
    public enum AnisotropicFiltering { Disable, Enable, ForceEnable }
    public enum ShadowProjection { CloseFit, StableFit }
    public enum ColorSpace { Uninitialized = -1, Gamma = 0, Linear = 1 }
    public static class QualitySettings
    {
        static int s_Level = 3;
        /// <summary>
        /// This stub always uses a fixed list of six level names, whereas Unity returns the levels
        /// set up in the project.
        /// </summary>
        public static string[] names { get; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        /// <summary>
        /// In this stub applyExpensiveChanges is ignored, and the index is clamped into the range
        /// of names.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = Mathf.Clamp(index, 0, names.Length - 1); }
        public static void IncreaseLevel(bool applyExpensiveChanges = false) { SetQualityLevel(s_Level + 1); }
        public static void DecreaseLevel(bool applyExpensiveChanges = false) { SetQualityLevel(s_Level - 1); }
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.Medium;
        public static ShadowProjection shadowProjection { get; set; }
        public static float shadowDistance { get; set; } = 40f;
        public static int shadowCascades { get; set; } = 2;
        public static int masterTextureLimit { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
        public static int pixelLightCount { get; set; } = 2;
        public static float lodBias { get; set; } = 1f;
        public static int maximumLODLevel { get; set; }
        public static bool softParticles { get; set; }
        public static bool realtimeReflectionProbes { get; set; }
        public static bool billboardsFaceCameraPosition { get; set; }
        public static int particleRaycastBudget { get; set; } = 256;
        /// <summary>
        /// This stub always reports Linear, whereas Unity reports the color space set in the
        /// project.
        /// </summary>
        public static ColorSpace activeColorSpace { get { return ColorSpace.Linear; } }
    }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogDensity { get; set; } = 0.01f;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Color ambientLight { get; set; } = Color.gray;
        public static Rendering.AmbientMode ambientMode { get; set; }
        public static Color ambientSkyColor { get; set; } = Color.gray;
        public static Color ambientEquatorColor { get; set; } = Color.gray;
        public static Color ambientGroundColor { get; set; } = Color.gray;
        public static float ambientIntensity { get; set; } = 1f;
        public static float reflectionIntensity { get; set; } = 1f;
        public static Material skybox { get; set; }
        public static Light sun { get; set; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Each of these is a fixed value in this stub, so "0", "PC", "None", 0 MB of video memory
        /// and 8192 MB of memory are reported on every machine, whereas Unity reads the real
        /// hardware.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return "0"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "PC"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static string graphicsDeviceName { get { return "None"; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int systemMemorySize { get { return 8192; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static bool supportsImageEffects { get { return true; } }
        public static bool supportsRenderTextures { get { return true; } }
        /// <summary>
        /// This stub always returns true, whereas Unity returns true only when the device supports
        /// the given format.
        /// </summary>
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
    }
}
