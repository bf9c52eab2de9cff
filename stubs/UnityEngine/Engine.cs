// Stand-in for the Unity player's loop (not Unity itself): the host and the tests step frames here. Each frame:
// time advances by a fixed step (scaled by Time.timeScale), Start, FixedUpdate and the physics' contact messages, Update, coroutines and Invoke,
// LateUpdate, end-of-frame coroutines, then the destroys and scene loads that the frame asked for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Object> s_Assets = new List<Object>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<Object> s_EndOfFrameDestroys = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> s_TimedDestroys = new List<KeyValuePair<Object, float>>();
        static readonly List<Action> s_EndOfFrameActions = new List<Action>();

        /// <summary>True while a frame runs.</summary>
        public static bool InFrame { get; private set; }
        /// <summary>The exceptions that scripts threw during messages and coroutines (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        class InvokeEntry { public MonoBehaviour Owner; public string Method; public float Time; public float Repeat; }

        // ---- driving ----
        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Frame(); }
        public static void RunSeconds(float seconds)
        {
            float end = Time.unscaledTime + seconds;
            while (Time.unscaledTime < end - 1e-5f) Frame();
        }
        public static bool RunUntil(Func<bool> condition, int maxFrames = 100000)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Frame(); }
            return condition();
        }
        /// <summary>Registers a scene: building it creates its objects. The order of registration is the build index.</summary>
        public static void RegisterScene(string name, Action build) { SceneManager.Register(name, build); }
        /// <summary>Makes a hierarchy an asset (a prefab): it gets no messages and is not found; Instantiate makes live copies.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            DeactivateTree(go);
            foreach (var g in go.transform.DepthFirst()) g.m_IsAsset = true;
            go.m_IsAsset = true;
            return go;
        }
        /// <summary>Raised at the end of Reset, for a test harness to put its own state back too.</summary>
        public static event Action AfterReset;

        /// <summary>Destroys every object, forgets scenes, time, input and PlayerPrefs in memory.</summary>
        public static void Reset()
        {
            foreach (var go in s_Objects.ToArray()) if (!go.m_Destroyed && go.transform.parent == null) go.DestroyNow();
            s_Objects.Clear(); s_Behaviours.Clear(); s_Assets.Clear(); s_Coroutines.Clear(); s_Invokes.Clear();
            s_EndOfFrameDestroys.Clear(); s_TimedDestroys.Clear(); s_EndOfFrameActions.Clear(); Exceptions.Clear();
            InFrame = false;
            Time.Reset(); Input.Reset(); Physics.Reset(); SceneManager.Reset(); PlayerPrefs.Reload(); Application.Reset();
            Random.InitState(0);
            AfterReset?.Invoke();
        }

        static void Frame()
        {
            InFrame = true;
            try
            {
                Time.Advance();
                foreach (var mb in Snapshot()) if (!mb.m_Started && mb.isActiveAndEnabled && mb.m_Awoken) { mb.m_Started = true; CallStart(mb); }
                // FixedUpdate, the physics step and WaitForFixedUpdate coroutines run exactly once
                // per frame here whenever timeScale is above zero. Unity instead runs the fixed
                // step zero or several times per frame, depending on how much time has built up.
                if (Time.timeScale > 0f)
                {
                    Time.BeginFixed();
                    foreach (var mb in Snapshot()) if (mb.m_Started && mb.isActiveAndEnabled) Call(mb, "FixedUpdate");
                    Physics.Simulate();
                    RunCoroutines(c => c.m_Wait is WaitForFixedUpdate);
                    Time.EndFixed();
                }
                foreach (var mb in Snapshot()) if (mb.m_Started && mb.isActiveAndEnabled) Call(mb, "Update");
                RunCoroutines(Ready);
                RunInvokes();
                foreach (var mb in Snapshot()) if (mb.m_Started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
                RunCoroutines(c => c.m_Wait is WaitForEndOfFrame);
                // A Destroy called from an OnDestroy here is done in this pass too, not dropped.
                while (s_EndOfFrameDestroys.Count > 0)
                {
                    var destroys = s_EndOfFrameDestroys.ToArray();
                    s_EndOfFrameDestroys.Clear();
                    foreach (var o in destroys) if (!Object.IsNull(o)) o.DestroyNow();
                }
                foreach (var kv in s_TimedDestroys.ToArray())
                    if (kv.Value <= Time.time) { s_TimedDestroys.Remove(kv); if (!Object.IsNull(kv.Key)) kv.Key.DestroyNow(); }
                var actions = s_EndOfFrameActions.ToArray();
                s_EndOfFrameActions.Clear();
                foreach (var a in actions) a();
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
            }
            finally { InFrame = false; }
        }

        static MonoBehaviour[] Snapshot() { return s_Behaviours.ToArray(); }

        // ---- tracking ----
        internal static void Track(GameObject go) { s_Objects.Add(go); }
        internal static void Track(MonoBehaviour mb) { s_Behaviours.Add(mb); }
        internal static void TrackAsset(Object o) { s_Assets.Add(o); }
        internal static void Forget(Object o)
        {
            if (o is GameObject go) s_Objects.Remove(go);
            else if (o is ScriptableObject) s_Assets.Remove(o);
            if (o is MonoBehaviour mb) { StopCoroutines(mb); CancelInvoke(mb, null); }
        }
        internal static IEnumerable<GameObject> LiveObjects() { return s_Objects.Where(g => !g.m_Destroyed && !g.m_IsAsset).ToArray(); }
        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (typeof(GameObject) == type) return LiveObjects().Where(g => includeInactive || g.activeInHierarchy);
            var result = new List<Object>();
            foreach (var go in LiveObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (var c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c) && (includeInactive || !(c is Behaviour b) || b.enabled)) result.Add(c);
            }
            foreach (var a in s_Assets) if (!a.m_Destroyed && type.IsInstanceOfType(a)) result.Add(a);
            return result;
        }
        internal static IEnumerable<Object> AllObjects(Type type)
        {
            var result = new List<Object>();
            foreach (var go in s_Objects.Where(g => !g.m_Destroyed).ToArray())
            {
                if (type.IsInstanceOfType(go)) result.Add(go);
                foreach (var c in go.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) result.Add(c);
            }
            foreach (var a in s_Assets) if (!a.m_Destroyed && type.IsInstanceOfType(a)) result.Add(a);
            return result;
        }

        internal static void DestroyAtEndOfFrame(Object o) { if (!s_EndOfFrameDestroys.Contains(o)) s_EndOfFrameDestroys.Add(o); }
        internal static void DestroyLater(Object o, float time) { s_TimedDestroys.Add(new KeyValuePair<Object, float>(o, time)); }
        internal static void AtEndOfFrame(Action a) { if (InFrame) s_EndOfFrameActions.Add(a); else a(); }

        // ---- lifecycle ----
        internal static void ActivateTree(GameObject root)
        {
            foreach (var go in root.transform.DepthFirst().ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.m_Components.ToArray()) { if (!go.activeInHierarchy) break; ActivateComponent(c); }
            }
        }
        internal static void ActivateComponent(Component c)
        {
            if (c.m_Destroyed || c.m_GameObject == null || !c.m_GameObject.m_Registered || !c.m_GameObject.activeInHierarchy) return;
            if (c is MonoBehaviour mb && !mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
            if (c is Behaviour b && b.m_Enabled && !b.m_OnEnableSent && !b.m_Destroyed && c.m_GameObject.activeInHierarchy)
            {
                b.m_OnEnableSent = true;
                if (b is MonoBehaviour m) Call(m, "OnEnable"); else b.InternalEnabled(true);
            }
        }
        internal static void DeactivateTree(GameObject root)
        {
            foreach (var go in root.transform.DepthFirst().ToArray())
                foreach (var c in go.m_Components.ToArray())
                {
                    if (c is Behaviour b) DisableBehaviour(b);
                    if (c is MonoBehaviour mb) StopCoroutines(mb);
                }
        }
        internal static void DisableBehaviour(Behaviour b)
        {
            if (!b.m_OnEnableSent) return;
            b.m_OnEnableSent = false;
            if (b is MonoBehaviour m) Call(m, "OnDisable"); else b.InternalEnabled(false);
        }

        static void CallStart(MonoBehaviour mb)
        {
            var m = FindMethod(mb.GetType(), "Start", 0);
            if (m == null) return;
            var r = Invoke(mb, m, null);
            if (r is IEnumerator e && !mb.m_Destroyed) StartCoroutine(mb, e, null);
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (s_Methods.TryGetValue(key, out var found)) return found;
            MethodInfo m = null;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && (x.GetParameters().Length == args || (args == 1 && x.GetParameters().Length == 0) || (args == 0 && x.GetParameters().Length == 1 && x.GetParameters()[0].IsOptional)));
            if (m == null && args == 0)
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length == 0);
            s_Methods[key] = m;
            return m;
        }
        /// <summary>Calls a message method (Awake, Update ...) on a script if it has one; logs what it throws.</summary>
        public static void Call(Object target, string method)
        {
            var m = FindMethod(target.GetType(), method, 0);
            if (m != null) Invoke(target, m, null);
        }
        internal static object Invoke(object target, MethodInfo m, object arg)
        {
            try
            {
                var ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { ps[0].IsOptional && arg == null ? ps[0].DefaultValue : arg };
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); return null; }
            catch (ArgumentException e) { Report(e); return null; }
        }
        internal static void Report(Exception e) { Exceptions.Add(e); Debug.LogException(e); }

        internal static bool SendMessageTo(GameObject go, string method, object value)
        {
            bool any = false;
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                var m = FindMethod(mb.GetType(), method, value == null ? 0 : 1) ?? FindMethod(mb.GetType(), method, 1);
                if (m == null) continue;
                any = true;
                Invoke(mb, m, value);
            }
            return any;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }
        static void Advance(Coroutine co)
        {
            co.m_Wait = null;
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); co.m_Done = true; break; }
                if (co.m_Done) break;
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) co.m_Done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = y;
                co.m_WaitFrame = Time.frameCount;
                if (y is WaitForSeconds ws) co.m_ResumeTime = Time.time + ws.m_Seconds;
                return;
            }
            s_Coroutines.Remove(co);
            // What waits on this coroutine goes on in the same frame, as in Unity.
            foreach (var w in s_Coroutines.ToArray()) if (!w.m_Done && w.m_Wait == (object)co) Advance(w);
        }
        static bool Ready(Coroutine c)
        {
            switch (c.m_Wait)
            {
                case WaitForEndOfFrame _: case WaitForFixedUpdate _: return false;
                case WaitForSeconds _: return Time.time >= c.m_ResumeTime && Time.frameCount > c.m_WaitFrame;
                case Coroutine other: return other.m_Done;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                case AsyncOperation op: return op.isDone;
                default: return Time.frameCount > c.m_WaitFrame;
            }
        }
        static void RunCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.m_Done || c.m_Owner.m_Destroyed) { c.m_Done = true; s_Coroutines.Remove(c); continue; }
                if (ready(c)) Advance(c);
            }
        }
        internal static void StopCoroutine(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in s_Coroutines.ToArray()) if (c.m_Owner == (object)owner && match(c)) { c.m_Done = true; s_Coroutines.Remove(c); }
        }
        internal static void StopCoroutines(MonoBehaviour owner) { StopCoroutine(owner, c => true); }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = Time.time + delay, Repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method) { s_Invokes.RemoveAll(i => i.Owner == (object)owner && (method == null || i.Method == method)); }
        internal static bool IsInvoking(MonoBehaviour owner, string method) { return s_Invokes.Any(i => i.Owner == (object)owner && (method == null || i.Method == method)); }
        static void RunInvokes()
        {
            foreach (var i in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(i)) continue;
                if (i.Owner.m_Destroyed) { s_Invokes.Remove(i); continue; }
                if (i.Time > Time.time + 1e-6f) continue;
                if (i.Repeat > 0f) i.Time += i.Repeat; else s_Invokes.Remove(i);
                var m = FindMethod(i.Owner.GetType(), i.Method, 0);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + i.Owner.GetType().Name + "." + i.Method + " couldn't be called."); continue; }
                Invoke(i.Owner, m, null);
            }
        }

        // ---- scenes ----
        internal static void DestroySceneObjects(int keepHandle)
        {
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && !go.m_IsAsset && go.transform.parent == null && go.m_Scene != keepHandle && go.m_Scene != Scene.DontDestroyOnLoadHandle)
                    go.DestroyNow();
        }
        internal static void DestroyScene(int handle)
        {
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && !go.m_IsAsset && go.transform.parent == null && go.m_Scene == handle) go.DestroyNow();
        }
        internal static GameObject[] Roots(int handle)
        {
            return s_Objects.Where(g => !g.m_Destroyed && !g.m_IsAsset && g.transform.parent == null && g.m_Scene == handle).ToArray();
        }
    }
}
