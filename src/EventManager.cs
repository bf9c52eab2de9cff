using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's event bus. Listeners register for one GameEvent class and receive every event of
/// exactly that class, in the order they registered. A scene holds it as a component; it is kept
/// across scene loads, and the game clears it with RemoveAll when a world scene starts.
/// </summary>
public class EventManager : MonoBehaviour
{
    public delegate void EventDelegate<T>(T e) where T : GameEvent;

    /// <summary>
    /// One registration. The same handler added twice is two registrations, called twice.
    /// </summary>
    class Listener
    {
        public System.Delegate Handler;
        public System.Action<GameEvent> Call;
        public bool Once;
        public bool Removed;
    }

    static EventManager s_Instance;

    readonly Dictionary<System.Type, List<Listener>> _Listeners = new Dictionary<System.Type, List<Listener>>();

    /// <summary>
    /// Found lazily in the loaded scenes; null while none exists, for example during teardown.
    /// </summary>
    public static EventManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType<EventManager>();
            }
            return s_Instance;
        }
    }

    void Awake()
    {
        // A second manager (a scene loaded again) removes itself, so listeners stay in one place.
        if (s_Instance == null)
        {
            s_Instance = this;
        }
        else if (s_Instance != this)
        {
            Destroy(this);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    public void AddListener<T>(EventDelegate<T> del) where T : GameEvent
    {
        Add(del, false);
    }

    /// <summary>
    /// The handler is removed just before its first call.
    /// </summary>
    public void AddListenerOnce<T>(EventDelegate<T> del) where T : GameEvent
    {
        Add(del, true);
    }

    public bool HasListener<T>(EventDelegate<T> del) where T : GameEvent
    {
        List<Listener> list;
        if (del == null || !_Listeners.TryGetValue(typeof(T), out list))
        {
            return false;
        }
        return list.Exists(l => l.Handler.Equals(del));
    }

    /// <summary>
    /// Removes the latest registration of the handler; nothing happens when it is not registered.
    /// A handler removed while an event is being delivered is not called for that event.
    /// </summary>
    public void RemoveListener<T>(EventDelegate<T> del) where T : GameEvent
    {
        List<Listener> list;
        if (del == null || !_Listeners.TryGetValue(typeof(T), out list))
        {
            return;
        }
        int index = list.FindLastIndex(l => l.Handler.Equals(del));
        if (index >= 0)
        {
            list[index].Removed = true;
            list.RemoveAt(index);
        }
    }

    public void RemoveAll()
    {
        foreach (List<Listener> list in _Listeners.Values)
        {
            foreach (Listener l in list)
            {
                l.Removed = true;
            }
        }
        _Listeners.Clear();
    }

    /// <summary>
    /// Calls the listeners registered for the event's class when it is triggered. Listeners added
    /// during the delivery wait for the next event.
    /// </summary>
    public void TriggerEvent(GameEvent e)
    {
        List<Listener> list;
        if (!_Listeners.TryGetValue(e.GetType(), out list) || list.Count == 0)
        {
            return;
        }

        Listener[] current = list.ToArray();
        for (int i = 0; i < current.Length; i++)
        {
            Listener l = current[i];
            if (l.Removed)
            {
                continue;
            }
            if (l.Once)
            {
                l.Removed = true;
                list.Remove(l);
            }
            l.Call(e);
        }
    }

    void Add<T>(EventDelegate<T> del, bool once) where T : GameEvent
    {
        if (del == null)
        {
            return;
        }
        List<Listener> list;
        if (!_Listeners.TryGetValue(typeof(T), out list))
        {
            list = new List<Listener>();
            _Listeners.Add(typeof(T), list);
        }
        list.Add(new Listener { Handler = del, Call = e => del((T)e), Once = once });
    }
}
