// Stand-in for the Unity engine's UnityEngine.Object (not Unity itself): object lifetime with Unity's null rules,
// Destroy, DontDestroyOnLoad, FindObjectOfType(s) and Instantiate, written for the game's scripts to run without Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int s_NextId;
        internal int m_InstanceID = ++s_NextId;
        internal bool m_Destroyed;
        string m_Name;

        public virtual string name { get { return m_Name ?? ""; } set { m_Name = value; } }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return m_InstanceID; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override int GetHashCode() { return m_InstanceID; }
        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && IsNull(this);
        }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }

        // ---- lifetime ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) Engine.DestroyLater(obj, Time.time + t);
            else if (Engine.InFrame) Engine.DestroyAtEndOfFrame(obj);
            else obj.DestroyNow();
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is ignored here and the object is always destroyed. Unity refuses
        /// to destroy an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (!IsNull(obj)) obj.DestroyNow(); }
        public static void DestroyObject(Object obj) { Destroy(obj); }
        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
        internal virtual void DestroyNow() { m_Destroyed = true; Engine.Forget(this); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            go.transform.root.gameObject.MoveToScene(SceneManagement.Scene.DontDestroyOnLoadHandle);
        }

        // ---- finding ----
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return Engine.FindObjects(type, false).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindObjects(typeof(T), false).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type) { return Engine.FindObjects(type, false).ToArray(); }

        // ---- instantiate ----
        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, false, null, null); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Clone(original, parent, instantiateInWorldSpace, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, true, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, parent, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.m_InstanceID = ++s_NextId; return o; }
    }

    /// <summary>Instantiate's copy: a GameObject with its components and children; fields that point inside the copied
    /// hierarchy point at the copies; the serialized fields (public or [SerializeField]) are copied as Unity copies them.</summary>
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return CloneGameObject(go, parent, worldStays, pos, rot);
            if (original is Component c)
            {
                var root = CloneGameObject(c.gameObject, parent, worldStays, pos, rot, out var map);
                return map[c];
            }
            if (original is ScriptableObject so)
            {
                var copy = ScriptableObject.CreateInstance(so.GetType(), false);
                CopyFields(so, copy, new Dictionary<Object, Object>(), typeof(ScriptableObject));
                copy.name = so.name + "(Clone)";
                ScriptableObject.Created(copy);
                return copy;
            }
            if (original is Material m) return new Material(m) { name = m.name + "(Clone)" };
            var o = original.ShallowCopy();
            o.name = original.name + "(Clone)";
            return o;
        }

        static GameObject CloneGameObject(GameObject go, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            return CloneGameObject(go, parent, worldStays, pos, rot, out _);
        }

        static GameObject CloneGameObject(GameObject original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            var copy = CopyTree(original, null, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map, p.Key is MonoBehaviour ? typeof(MonoBehaviour) : typeof(Component));
            copy.name = original.name + "(Clone)";
            var t = copy.transform;
            var ot = original.transform;
            if (pos.HasValue)
            {
                t.SetParentSilently(parent);
                t.position = pos.Value;
                t.rotation = rot.Value;
            }
            else if (parent != null)
            {
                t.SetParentSilently(parent);
                if (worldStays) { t.position = ot.position; t.rotation = ot.rotation; }
            }
            copy.Register();
            if (copy.activeInHierarchy) Engine.ActivateTree(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject src, Transform parentCopy, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.name, src.transform is RectTransform, true);
            dst.tag = src.tag; dst.layer = src.layer; dst.isStatic = src.isStatic;
            dst.m_ActiveSelf = src.activeSelf;
            dst.m_IsAsset = false;
            map[src] = dst;
            map[src.transform] = dst.transform;
            src.transform.CopyLocalTo(dst.transform);
            if (parentCopy != null) dst.transform.SetParentSilently(parentCopy, false);
            foreach (var c in src.m_Components)
            {
                if (c is Transform) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.AttachSilently(cc);
                if (c is Behaviour b) ((Behaviour)cc).m_Enabled = b.m_Enabled;
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (var child in src.transform.m_Children.ToArray())
                CopyTree(child.gameObject, dst.transform, map, pairs);
            return dst;
        }

        /// <summary>
        /// What Unity's serializer gives a new script or asset: serialized strings, arrays, lists and serializable
        /// classes are never null (strings empty, collections empty, classes built, to a depth of 7).
        /// </summary>
        internal static void FillSerialized(object target, Type stop, int depth = 0)
        {
            // Nesting stops after 7 levels here. Unity's serializer has a depth limit of 10.
            if (depth > 7) return;
            for (var t = target.GetType(); t != null && t != stop && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in SerializedFields(t))
                {
                    var ft = f.FieldType;
                    var v = f.GetValue(target);
                    if (v == null)
                    {
                        if (ft == typeof(string)) v = "";
                        else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                        else if (typeof(Object).IsAssignableFrom(ft)) continue;
                        else if (ft.IsClass && depth < 7 && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                            v = Activator.CreateInstance(ft, true);
                        else continue;
                        if (!ft.IsArray && v.GetType().IsClass && !(v is string) && !(v is IList)) FillSerialized(v, typeof(object), depth + 1);
                        f.SetValue(target, v);
                    }
                }
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, Type stop)
        {
            // A built-in component (not a script) keeps all of its state, what its properties hold included.
            bool builtIn = stop == typeof(Component);
            for (var t = src.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (var f in builtIn ? StateFields(t) : SerializedFields(t))
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
        }

        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] SerializedFields(Type t)
        {
            if (s_Fields.TryGetValue(t, out var fs)) return fs;
            fs = t.GetFields(Fields).Where(f => !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType)).ToArray();
            s_Fields[t] = fs;
            return fs;
        }

        static FieldInfo[] StateFields(Type t)
        {
            return t.GetFields(Fields).Where(f => !f.IsInitOnly && !f.IsLiteral && IsSerializable(f.FieldType)).ToArray();
        }

        static bool IsSerializable(Type t)
        {
            // decimal counts as serializable here, but Unity's serializer does not store decimal
            // fields.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer) return false;
            // An array or List whose element is itself an array or List passes this check because
            // the element type is tested again. Unity's serializer does not store such nested
            // collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsInterface || t.IsAbstract || t.IsGenericType || t.Assembly == typeof(object).Assembly) return false;
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null custom-class, array or list field stays null in the copy. Unity's serializer
            // never keeps null for these and gives a new instance, an empty collection or an empty
            // string.
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : uo;
            // The copy takes the value's runtime type. Unity's serializer builds the field's
            // declared type, so in Unity a derived-class instance in a plain serialized field
            // comes back as its base type.
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (depth > 7) return t.IsValueType ? v : null;
            if (t.IsArray)
            {
                var a = (Array)v;
                var b = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return b;
            }
            if (v is IList list && t.IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var e in list) n.Add(CopyValue(e, map, depth + 1));
                return n;
            }
            if (t.IsValueType && t.Namespace == "UnityEngine") return v;
            object c;
            try { c = Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
            for (var bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
                foreach (var f in SerializedFields(bt))
                    f.SetValue(c, CopyValue(f.GetValue(v), map, depth + 1));
            return c;
        }
    }
}
