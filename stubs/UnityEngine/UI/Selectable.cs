// Stand-in for Unity's UnityEngine.UI Selectable, Navigation, ColorBlock and Button, not Unity itself. A
// Selectable can be selected through the EventSystem; a move sent to it selects its neighbour in that direction,
// the one named in its navigation (Explicit) or the nearest interactable Selectable that way (Horizontal,
// Vertical, Automatic). A Button calls its onClick listeners when submitted. Colours are kept, not shown.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        [Flags]
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        [SerializeField] Mode m_Mode;
        [SerializeField] Selectable m_SelectOnUp;
        [SerializeField] Selectable m_SelectOnDown;
        [SerializeField] Selectable m_SelectOnLeft;
        [SerializeField] Selectable m_SelectOnRight;

        public Mode mode { get { return m_Mode; } set { m_Mode = value; } }
        public Selectable selectOnUp { get { return m_SelectOnUp; } set { m_SelectOnUp = value; } }
        public Selectable selectOnDown { get { return m_SelectOnDown; } set { m_SelectOnDown = value; } }
        public Selectable selectOnLeft { get { return m_SelectOnLeft; } set { m_SelectOnLeft = value; } }
        public Selectable selectOnRight { get { return m_SelectOnRight; } set { m_SelectOnRight = value; } }

        public static Navigation defaultNavigation { get { return new Navigation { m_Mode = Mode.Automatic }; } }
    }

    [Serializable]
    public struct ColorBlock
    {
        [SerializeField] Color m_NormalColor;
        [SerializeField] Color m_HighlightedColor;

        public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
        public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }

        public static ColorBlock defaultColorBlock
        {
            get { return new ColorBlock { m_NormalColor = Color.white, m_HighlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f) }; }
        }
    }

    public class Selectable : UIBehaviour, IMoveHandler, ISelectHandler, IDeselectHandler
    {
        /// <summary>The enabled Selectables on active objects: the candidates for automatic navigation.</summary>
        static readonly List<Selectable> s_Enabled = new List<Selectable>();

        [SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] Graphic m_TargetGraphic;
        [SerializeField] bool m_Interactable = true;

        public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
        public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }

        /// <summary>Made not interactable while selected, the object is deselected.</summary>
        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                var es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
            }
        }

        /// <summary>Interactable itself and under no CanvasGroup (enabled, up the parents) that is not interactable.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var group in t.GetComponents<CanvasGroup>())
                    if (group.enabled && !group.interactable) return false;
            return true;
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
        }
        protected override void OnEnable() { base.OnEnable(); if (!s_Enabled.Contains(this)) s_Enabled.Add(this); }
        protected override void OnDisable() { s_Enabled.Remove(this); base.OnDisable(); }

        /// <summary>Selects this object in the current EventSystem (nothing when there is none or it is busy selecting).</summary>
        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }

        // ---- navigation ----
        public virtual Selectable FindSelectableOnLeft() { return Neighbour(m_Navigation.selectOnLeft, Navigation.Mode.Horizontal, Vector3.left); }
        public virtual Selectable FindSelectableOnRight() { return Neighbour(m_Navigation.selectOnRight, Navigation.Mode.Horizontal, Vector3.right); }
        public virtual Selectable FindSelectableOnUp() { return Neighbour(m_Navigation.selectOnUp, Navigation.Mode.Vertical, Vector3.up); }
        public virtual Selectable FindSelectableOnDown() { return Neighbour(m_Navigation.selectOnDown, Navigation.Mode.Vertical, Vector3.down); }

        Selectable Neighbour(Selectable explicitOne, Navigation.Mode axis, Vector3 direction)
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit) return explicitOne;
            if ((m_Navigation.mode & axis) != 0) return FindSelectable(transform.rotation * direction);
            return null;
        }

        /// <summary>The interactable, navigable Selectable that lies most nearly in the direction and nearest: the one
        /// with the greatest (distance along the direction) / (distance squared), centre to centre in world space.</summary>
        Selectable FindSelectable(Vector3 direction)
        {
            direction = direction.normalized;
            var from = Centre(this);
            Selectable best = null;
            float bestScore = 0f;
            s_Enabled.RemoveAll(s => s == null);
            foreach (var other in s_Enabled.ToArray())
            {
                if (other == this || other == null || !other.IsActive()) continue;
                if (!other.IsInteractable() || other.navigation.mode == Navigation.Mode.None) continue;
                var offset = Centre(other) - from;
                float along = Vector3.Dot(direction, offset);
                if (along <= 0f) continue;
                float score = along / offset.sqrMagnitude;
                if (score > bestScore) { bestScore = score; best = other; }
            }
            return best;
        }

        static Vector3 Centre(Selectable s)
        {
            var rt = s.transform as RectTransform;
            return rt != null ? rt.TransformPoint(rt.rect.center) : s.transform.position;
        }

        /// <summary>Selects the neighbour in the move's direction when there is an active one.</summary>
        public virtual void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Left: Navigate(eventData, FindSelectableOnLeft()); break;
                case MoveDirection.Right: Navigate(eventData, FindSelectableOnRight()); break;
                case MoveDirection.Up: Navigate(eventData, FindSelectableOnUp()); break;
                case MoveDirection.Down: Navigate(eventData, FindSelectableOnDown()); break;
            }
        }

        static void Navigate(AxisEventData eventData, Selectable target)
        {
            if (target != null && target.IsActive()) eventData.selectedObject = target.gameObject;
        }

        // Being selected only changes how a Selectable looks, and nothing is drawn.
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        /// <summary>A submit clicks the button when it is active and interactable.</summary>
        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }
}
