// Stand-in for the Unity engine's TextGenerator and UIVertex (UnityEngine namespace), not Unity itself: a plain
// layout of characters into boxes, for the code that reads where a character of a UI Text stands. Nothing is
// drawn and no font is measured.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public sealed class TextGenerator
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();

        public IList<UIVertex> verts { get { return m_Verts.AsReadOnly(); } }

        /// <summary>Each character is a box fontSize high and fontSize/2 wide, left to right from the rect's top-left
        /// corner; a newline starts the next line below.</summary>
        internal void Layout(string text, int fontSize, Rect rect, Color32 color)
        {
            m_Verts.Clear();
            float width = fontSize * 0.5f, x = rect.xMin, top = rect.yMax;
            foreach (char c in text ?? "")
            {
                float w = c == '\n' ? 0f : width;
                Add(x, top, color); Add(x + w, top, color); Add(x + w, top - fontSize, color); Add(x, top - fontSize, color);
                if (c == '\n') { x = rect.xMin; top -= fontSize; }
                else x += w;
            }
        }

        void Add(float x, float y, Color32 color) { m_Verts.Add(new UIVertex { position = new Vector3(x, y, 0f), color = color }); }
    }
}
