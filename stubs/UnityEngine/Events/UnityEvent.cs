// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction), not Unity itself: an event holds the
// listeners that code adds at run time and calls them in order on Invoke. Listeners set up in the editor
// (persistent calls) do not exist here: the host and tests add listeners in code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not serialized: Instantiate gives the copy an event with none, as Unity does.
        readonly List<Delegate> m_Calls = new List<Delegate>();

        protected void AddCall(Delegate call) { if (call != null) m_Calls.Add(call); }
        protected void RemoveCall(Delegate call)
        {
            if (call == null) return;
            m_Calls.RemoveAll(d => d.Target == call.Target && d.Method == call.Method);
        }
        /// <summary>The listeners as they stand when Invoke starts: one added or removed by a listener counts from the next Invoke.</summary>
        protected Delegate[] Calls() { return m_Calls.ToArray(); }

        public void RemoveAllListeners() { m_Calls.Clear(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { foreach (UnityAction call in Calls()) call(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in Calls()) call(arg0); }
    }
}
