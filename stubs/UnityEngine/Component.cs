// Stand-in for the Unity engine's Component, Behaviour, MonoBehaviour, ScriptableObject, coroutines and yield
// instructions (not Unity itself). The frame loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject?.transform; } }
        public override string name { get { return m_GameObject != null ? m_GameObject.name : base.name; } set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GameObject.SendMessageUpwards(methodName, value, options); }
        public void BroadcastMessage(string methodName) { m_GameObject.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { m_GameObject.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, parameter, options); }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            if (this is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            if (this is Behaviour b) Engine.DisableBehaviour(b);
            if (this is MonoBehaviour mb) { Engine.StopCoroutines(mb); if (mb.m_Awoken) Engine.Call(mb, "OnDestroy"); }
            m_GameObject?.m_Components.Remove(this);
            m_Destroyed = true;
            Engine.Forget(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_OnEnableSent;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject == null || !m_GameObject.m_Registered || !m_GameObject.activeInHierarchy) return;
                if (value) Engine.ActivateComponent(this); else Engine.DisableBehaviour(this);
            }
        }
        public bool isActiveAndEnabled { get { return !m_Destroyed && m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
        /// <summary>What an engine component (not a script) does when it is enabled or disabled.</summary>
        internal virtual void InternalEnabled(bool on) { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started;

        public bool useGUILayout { get; set; } = true;
        public bool runInEditMode { get; set; }

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return Engine.StartCoroutine(this, routine, null);
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            // A method that takes a parameter is given an explicit null when value is null, since
            // an empty argument array would not match its signature.
            var routine = m.Invoke(this, value == null && m.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator;
            return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
        }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, c => c.m_Routine == routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(this, c => c == routine); }
        public void StopCoroutine(string methodName) { Engine.StopCoroutine(this, c => c.m_MethodName == methodName); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return Engine.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type) { var so = CreateInstance(type, true); return so; }

        internal static ScriptableObject CreateInstance(Type type, bool sendMessages)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.FillSerialized(so, typeof(ScriptableObject));
            Engine.TrackAsset(so);
            if (sendMessages) Created(so);
            return so;
        }
        internal static void Created(ScriptableObject so) { Engine.Call(so, "Awake"); Engine.Call(so, "OnEnable"); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_ResumeTime;
        internal int m_WaitFrame;
        internal bool m_Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_End;
        /// <summary>
        /// Here the end time is measured on Time.realtimeSinceStartup, which in this stub advances
        /// by the fixed frame step, so the wait lasts a number of frames rather than wall-clock
        /// seconds.
        /// </summary>
        public WaitForSecondsRealtime(float time) { m_End = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_End; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Action m_Complete;
        internal bool m_Done;
        public bool isDone { get { return m_Done; } }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        /// <summary>
        /// Finish runs at most once; later calls return at once, so m_Complete and completed never
        /// fire twice.
        /// </summary>
        internal void Finish() { if (m_Done) return; m_Done = true; m_Complete?.Invoke(); completed?.Invoke(this); }
    }
}
