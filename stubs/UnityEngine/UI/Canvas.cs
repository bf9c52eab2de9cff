// Stand-in for the Unity engine's Canvas, CanvasGroup and CanvasRenderer (UnityEngine namespace, the UI
// module), not Unity itself: they keep their settings and draw nothing. A CanvasGroup's interactable is
// honoured by the Selectables under it.
using UnityEngine;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        [SerializeField] Camera m_Camera;
        [SerializeField] int m_SortingOrder;

        public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        /// <summary>False makes every Selectable under the group not interactable.</summary>
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
    }

    /// <summary>The renderer of a UI Graphic: it keeps the alpha that Graphic.CrossFadeAlpha fades.</summary>
    public sealed class CanvasRenderer : Component
    {
        float m_Alpha = 1f;

        public float GetAlpha() { return m_Alpha; }
        public void SetAlpha(float alpha) { m_Alpha = alpha; }
    }
}
