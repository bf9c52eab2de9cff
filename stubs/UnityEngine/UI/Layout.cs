// Stand-in for Unity's UnityEngine.UI layout and effect components (LayoutElement, HorizontalLayoutGroup,
// VerticalLayoutGroup, ContentSizeFitter, CanvasScaler, Mask, BaseMeshEffect, Shadow, Outline, VertexHelper),
// not Unity itself. They keep their settings; nothing is laid out, masked or drawn, so no mesh is built for the
// effects to change. VertexHelper is a plain list of vertices.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        [SerializeField] float m_PreferredWidth = -1f;
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
    }

    public class HorizontalLayoutGroup : UIBehaviour { }
    public class VerticalLayoutGroup : UIBehaviour { }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, PreferredSize = 2 }

        [SerializeField] FitMode m_HorizontalFit;
        public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; } }
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
    }

    public class Mask : UIBehaviour { }

    public class VertexHelper
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();

        public int currentVertCount { get { return m_Verts.Count; } }
        public void AddVert(UIVertex v) { m_Verts.Add(v); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = m_Verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { m_Verts[i] = vertex; }
        public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(m_Verts); }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }

        /// <summary>Adds a copy of the mesh moved by the effect distance, in the effect colour.</summary>
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var source = new List<UIVertex>();
            vh.GetUIVertexStream(source);
            AddCopy(source, vh, m_EffectDistance);
        }

        protected Vector2 distance { get { return m_EffectDistance; } }

        protected void AddCopy(List<UIVertex> source, VertexHelper vh, Vector2 offset)
        {
            foreach (var v in source)
            {
                var copy = v;
                copy.position = v.position + new Vector3(offset.x, offset.y, 0f);
                copy.color = m_EffectColor;
                vh.AddVert(copy);
            }
        }
    }

    public class Outline : Shadow
    {
        /// <summary>Adds four copies of the mesh, moved by the effect distance to each diagonal.</summary>
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var source = new List<UIVertex>();
            vh.GetUIVertexStream(source);
            var d = distance;
            AddCopy(source, vh, new Vector2(d.x, d.y));
            AddCopy(source, vh, new Vector2(d.x, -d.y));
            AddCopy(source, vh, new Vector2(-d.x, d.y));
            AddCopy(source, vh, new Vector2(-d.x, -d.y));
        }
    }
}
