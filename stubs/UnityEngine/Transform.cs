// Stand-in for the Unity engine's Transform and RectTransform (not Unity itself): parent and children, and real
// position, rotation and scale math. RectTransform keeps its layout values; nothing is laid out or drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

        internal virtual void CopyLocalTo(Transform t)
        {
            t.m_LocalPosition = m_LocalPosition; t.m_LocalRotation = m_LocalRotation; t.m_LocalScale = m_LocalScale;
        }
        internal IEnumerable<GameObject> DepthFirst()
        {
            yield return gameObject;
            foreach (var c in m_Children.ToArray()) foreach (var g in c.DepthFirst()) yield return g;
        }

        public bool hasChanged { get; set; }

        // ---- hierarchy ----
        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent) return;
            for (var t = p; t != null; t = t.m_Parent) if (t == this) return;
            var go = gameObject;
            bool before = go.activeInHierarchy;
            SetParentSilently(p, worldPositionStays);
            if (go.m_Registered)
            {
                if (p != null) go.MoveToScene(p.gameObject.m_Scene);
                bool after = go.activeInHierarchy;
                if (!before && after) Engine.ActivateTree(go);
                else if (before && !after) Engine.DeactivateTree(go);
            }
        }
        internal void SetParentSilently(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if (p != null) p.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = p != null ? p.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            hasChanged = true;
        }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (var part in n.Split('/'))
            {
                if (part == "..") { cur = cur.m_Parent; if (cur == null) return null; continue; }
                if (part == "" || part == ".") continue;
                cur = cur.m_Children.FirstOrDefault(c => c.gameObject.name == part);
                if (cur == null) return null;
            }
            return cur;
        }
        public Transform FindChild(string n) { return Find(n); }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }
        /// <summary>
        /// A root always gives 0 in this stub, while Unity gives its index among the scene's root
        /// objects.
        /// </summary>
        public int GetSiblingIndex() { return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            // A root is left where it is, while Unity moves it among the scene's root objects.
            if (m_Parent == null) return;
            var l = m_Parent.m_Children;
            l.Remove(this);
            l.Insert(Mathf.Clamp(index, 0, l.Count), this);
        }
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        // ---- local space ----
        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; hasChanged = true; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value.Normalized(); hasChanged = true; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        // ---- world space ----
        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent == null ? local : m_Parent.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var inParent = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
            var v = Quaternion.Inverse(m_LocalRotation) * (inParent - m_LocalPosition);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { if (target != null) LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_SizeDelta = new Vector2(100f, 100f), m_Pivot = new Vector2(0.5f, 0.5f);

        internal override void CopyLocalTo(Transform t)
        {
            base.CopyLocalTo(t);
            if (t is RectTransform r) { r.m_AnchorMin = m_AnchorMin; r.m_AnchorMax = m_AnchorMax; r.m_SizeDelta = m_SizeDelta; r.m_Pivot = m_Pivot; }
        }

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 anchoredPosition { get { return new Vector2(localPosition.x, localPosition.y); } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }

        Vector2 ParentSize
        {
            get { var p = parent as RectTransform; return p != null ? p.rect.size : new Vector2(Screen.width, Screen.height); }
        }
        public Rect rect
        {
            get
            {
                var ps = ParentSize;
                var size = new Vector2(m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * ps.x, m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * ps.y);
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var ps = ParentSize;
            var s = sizeDelta;
            if (axis == Axis.Horizontal) s.x = size - (m_AnchorMax.x - m_AnchorMin.x) * ps.x;
            else s.y = size - (m_AnchorMax.y - m_AnchorMin.y) * ps.y;
            sizeDelta = s;
        }
    }
}
