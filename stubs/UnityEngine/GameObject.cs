// Stand-in for the Unity engine's GameObject (not Unity itself): components, hierarchy activation with
// Awake/OnEnable/OnDisable, tags and lookup, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal bool m_Registered;
        internal int m_Scene;
        Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false) { Register(); }
        public GameObject(string name, params Type[] components) : this(name, components.Any(c => c == typeof(RectTransform)), false)
        {
            Register();
            foreach (var c in components) if (!typeof(Transform).IsAssignableFrom(c)) AddComponent(c);
        }
        internal GameObject(string name, bool rect, bool silent)
        {
            this.name = name;
            m_Scene = SceneManager.ActiveHandle;
            m_Transform = rect ? new RectTransform() : new Transform();
            AttachSilently(m_Transform);
        }

        internal void Register()
        {
            foreach (var go in transform.DepthFirst())
            {
                if (go.m_Registered) continue;
                go.m_Registered = true;
                go.m_Scene = go.transform.parent != null ? go.transform.parent.gameObject.m_Scene : SceneManager.ActiveHandle;
                Engine.Track(go);
            }
        }

        internal void AttachSilently(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb) Engine.Track(mb);
        }

        internal void ReplaceTransform(Transform t)
        {
            var old = m_Transform;
            old.CopyLocalTo(t);
            t.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = t;
            foreach (var ch in old.m_Children) { ch.m_Parent = t; t.m_Children.Add(ch); }
            old.m_Children.Clear();
            old.m_Parent = null;
            m_Components[m_Components.IndexOf(old)] = t;
            t.m_GameObject = this;
            old.m_Destroyed = true;
            m_Transform = t;
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string can be set as the tag here. Unity throws when the tag is not defined in its
        /// tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any integer is kept here. Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_IsAsset || m_Destroyed) return false;
                for (var t = m_Transform; t != null; t = t.m_Parent) if (!t.gameObject.m_ActiveSelf || t.gameObject.m_IsAsset) return false;
                return true;
            }
        }
        public Scene scene { get { return new Scene(m_Scene); } }

        internal void MoveToScene(int handle) { foreach (var go in transform.DepthFirst()) go.m_Scene = handle; }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool before = activeInHierarchy;
            m_ActiveSelf = value;
            bool after = activeInHierarchy;
            if (!before && after) Engine.ActivateTree(this);
            else if (before && !after) Engine.DeactivateTree(this);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform)) { ReplaceTransform(new RectTransform()); return m_Transform; }
                return m_Transform;
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(componentType, true);
            if (c is MonoBehaviour) Cloner.FillSerialized(c, typeof(MonoBehaviour));
            AttachSilently(c);
            if (!m_Registered) return c;
            if (activeInHierarchy) Engine.ActivateComponent(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var result = new List<Component>();
            foreach (var go in transform.DepthFirst())
            {
                if (!includeInactive && !go.activeInHierarchy && !(m_IsAsset && go.ActiveIgnoringAsset)) continue;
                foreach (var c in go.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) result.Add(c);
            }
            return result.ToArray();
        }
        internal bool ActiveIgnoringAsset
        {
            get { for (var t = m_Transform; t != null; t = t.m_Parent) if (!t.gameObject.m_ActiveSelf) return false; return true; }
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if (t.gameObject.activeInHierarchy || m_IsAsset) { var c = t.gameObject.GetComponent(type); if (c != null) return c; }
            return null;
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.SendMessageTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (var t = m_Transform; t != null; t = t.m_Parent) any |= Engine.SendMessageTo(t.gameObject, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            foreach (var go in transform.DepthFirst().ToArray()) if (go.activeInHierarchy) any |= Engine.SendMessageTo(go, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        // ---- finding ----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var root in Engine.LiveObjects().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
                {
                    var t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Engine.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return Engine.LiveObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            var all = transform.DepthFirst().ToList();
            Engine.DeactivateTree(this);
            foreach (var go in all)
                foreach (var c in go.m_Components.ToArray()) if (c is MonoBehaviour mb && mb.m_Awoken) Engine.Call(mb, "OnDestroy");
            transform.SetParentSilently(null);
            foreach (var go in all)
            {
                foreach (var c in go.m_Components) { c.m_Destroyed = true; Engine.Forget(c); }
                go.m_Destroyed = true;
                Engine.Forget(go);
            }
        }
    }
}
