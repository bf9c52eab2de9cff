// Stand-in for the Unity engine's UnityEngine.SceneManagement (not Unity itself). A scene is built by what the host
// registered under its name (Engine.RegisterScene); loading one destroys what is not kept (DontDestroyOnLoad), then
// builds the new one. A load asked for during a frame happens at the end of that frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }

    public struct Scene : IEquatable<Scene>
    {
        internal const int DontDestroyOnLoadHandle = -1;
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        public int handle { get { return m_Handle; } }
        public string name { get { return SceneManager.NameOf(m_Handle); } }
        /// <summary>
        /// The path is always built from the name under Assets/Scenes, whereas Unity gives the path
        /// the scene was added to the build with.
        /// </summary>
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
        public int buildIndex { get { return SceneManager.IndexOf(name); } }
        public bool isLoaded { get { return SceneManager.IsLoaded(m_Handle); } }
        public bool isDirty { get { return false; } }
        public int rootCount { get { return Engine.Roots(m_Handle).Length; } }
        public bool IsValid() { return m_Handle != 0 && SceneManager.NameOf(m_Handle) != null; }
        public GameObject[] GetRootGameObjects() { return Engine.Roots(m_Handle); }
        public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(Engine.Roots(m_Handle)); }
        public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
        public bool Equals(Scene other) { return m_Handle == other.m_Handle; }
        public override bool Equals(object o) { return o is Scene s && s.m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> s_Registered = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<int, string> s_Loaded = new Dictionary<int, string>();
        static int s_NextHandle = 1, s_Active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static int ActiveHandle
        {
            get
            {
                if (s_Active == 0) { s_Active = s_NextHandle++; s_Loaded[s_Active] = ""; }
                return s_Active;
            }
        }
        internal static void Register(string name, Action build)
        {
            int i = s_Registered.FindIndex(kv => kv.Key == name);
            if (i >= 0) s_Registered[i] = new KeyValuePair<string, Action>(name, build);
            else s_Registered.Add(new KeyValuePair<string, Action>(name, build));
        }
        internal static bool IsRegistered(string name) { return s_Registered.Any(kv => kv.Key == name); }
        internal static string NameOf(int handle)
        {
            if (handle == Scene.DontDestroyOnLoadHandle) return "DontDestroyOnLoad";
            return s_Loaded.TryGetValue(handle, out var n) ? n : null;
        }
        internal static int IndexOf(string name) { return s_Registered.FindIndex(kv => kv.Key == name); }
        internal static bool IsLoaded(int handle) { return handle == Scene.DontDestroyOnLoadHandle || s_Loaded.ContainsKey(handle); }
        internal static void Reset() { s_Loaded.Clear(); s_Active = 0; }

        public static int sceneCount { get { return s_Loaded.Count; } }
        public static int sceneCountInBuildSettings { get { return s_Registered.Count; } }
        public static Scene GetActiveScene() { return new Scene(ActiveHandle); }
        public static bool SetActiveScene(Scene scene)
        {
            if (!s_Loaded.ContainsKey(scene.handle)) return false;
            var old = GetActiveScene();
            s_Active = scene.handle;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) { return new Scene(s_Loaded.Keys.ElementAt(index)); }
        public static Scene GetSceneByName(string name) { return new Scene(s_Loaded.FirstOrDefault(kv => kv.Value == name).Key); }
        public static Scene GetSceneByBuildIndex(int index) { return index >= 0 && index < s_Registered.Count ? GetSceneByName(s_Registered[index].Key) : default(Scene); }
        /// <summary>
        /// A child object is silently left where it is, while Unity rejects an object that is not a
        /// root with an error.
        /// </summary>
        public static void MoveGameObjectToScene(GameObject go, Scene scene) { if (go.transform.parent == null) go.MoveToScene(scene.handle); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= s_Registered.Count) { Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings."); return; }
            LoadScene(s_Registered[sceneBuildIndex].Key, mode);
        }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Begin(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            return sceneBuildIndex >= 0 && sceneBuildIndex < s_Registered.Count ? LoadSceneAsync(s_Registered[sceneBuildIndex].Key, mode) : null;
        }
        /// <summary>The load happens at the end of the frame, once allowSceneActivation is true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!IsRegistered(sceneName)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings."); return null; }
            var op = new AsyncOperation();
            AsyncRunner.Wait(op, () => Load(sceneName, mode));
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // Only a scene that is not loaded is refused, so the last loaded scene can be unloaded
            // here, which Unity does not allow.
            if (!s_Loaded.ContainsKey(scene.handle)) return null;
            var op = new AsyncOperation();
            Engine.AtEndOfFrame(() => { Unload(scene); op.Finish(); });
            return op;
        }
        public static bool UnloadScene(string sceneName) { var s = GetSceneByName(sceneName); if (!s.IsValid()) return false; Unload(s); return true; }
        public static bool UnloadScene(Scene scene) { if (!s_Loaded.ContainsKey(scene.handle)) return false; Unload(scene); return true; }

        static void Begin(string sceneName, LoadSceneMode mode)
        {
            if (!IsRegistered(sceneName)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings."); return; }
            Engine.AtEndOfFrame(() => Load(sceneName, mode));
        }
        static void Load(string sceneName, LoadSceneMode mode)
        {
            var build = s_Registered.First(kv => kv.Key == sceneName).Value;
            int handle = s_NextHandle++;
            if (mode == LoadSceneMode.Single)
            {
                foreach (var h in s_Loaded.Keys.ToArray()) { Engine.DestroyScene(h); var old = new Scene(h); s_Loaded.Remove(h); sceneUnloaded?.Invoke(old); }
            }
            s_Loaded[handle] = sceneName;
            var previous = s_Active;
            s_Active = handle;
            try { build?.Invoke(); }
            finally { if (mode == LoadSceneMode.Additive && s_Loaded.ContainsKey(previous)) s_Active = previous; }
            Time.LevelLoaded();
            var scene = new Scene(handle);
            if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(new Scene(previous), scene);
            sceneLoaded?.Invoke(scene, mode);
        }
        static void Unload(Scene scene)
        {
            Engine.DestroyScene(scene.handle);
            s_Loaded.Remove(scene.handle);
            if (s_Active == scene.handle) s_Active = s_Loaded.Keys.FirstOrDefault();
            sceneUnloaded?.Invoke(scene);
        }
    }

    /// <summary>Finishes async operations on the frame loop: a scene load at the end of the frame once it may activate.</summary>
    sealed class AsyncRunner : MonoBehaviour
    {
        static AsyncRunner s_Runner;
        readonly List<KeyValuePair<AsyncOperation, Action>> m_Pending = new List<KeyValuePair<AsyncOperation, Action>>();
        internal static void Wait(AsyncOperation op, Action complete)
        {
            if (!s_Runner)
            {
                var go = new GameObject("AsyncRunner") { hideFlags = HideFlags.HideAndDontSave };
                DontDestroyOnLoad(go);
                s_Runner = go.AddComponent<AsyncRunner>();
            }
            s_Runner.m_Pending.Add(new KeyValuePair<AsyncOperation, Action>(op, complete));
        }
        void LateUpdate()
        {
            foreach (var kv in m_Pending.ToArray())
                if (kv.Key.allowSceneActivation)
                {
                    m_Pending.Remove(kv);
                    Engine.AtEndOfFrame(() => { kv.Value(); kv.Key.Finish(); });
                }
        }
    }
}
