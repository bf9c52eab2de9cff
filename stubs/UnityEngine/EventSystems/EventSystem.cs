// Stand-in for Unity's UnityEngine.EventSystems.EventSystem and BaseInputModule, not Unity itself. The event
// system keeps the selected UI object: selecting sends OnDeselect to the old one and OnSelect to the new one,
// and each frame the selected object gets OnUpdateSelected. Devices reach the UI through Submit, Cancel and
// Move (the device's part, not Unity's API): the host, the tests or an input module call them, and they go to
// the selected object as Unity's input modules send them. Nothing points or clicks here.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        /// <summary>The first enabled event system; null when there is none.</summary>
        public static EventSystem current
        {
            get
            {
                s_Systems.RemoveAll(s => s == null);
                return s_Systems.Count > 0 ? s_Systems[0] : null;
            }
        }

        [SerializeField] GameObject m_FirstSelected;
        GameObject m_CurrentSelected;
        bool m_SelectionGuard;
        bool m_FirstSelectionDone;
        BaseInputModule m_CurrentInputModule;

        /// <summary>Selected by the event system when it starts running with nothing selected.</summary>
        public GameObject firstSelectedGameObject { get { return m_FirstSelected; } set { m_FirstSelected = value; } }
        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
        /// <summary>True while a selection change is sending its OnDeselect and OnSelect.</summary>
        public bool alreadySelecting { get { return m_SelectionGuard; } }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            if (selected == m_CurrentSelected) return;
            m_SelectionGuard = true;
            try
            {
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally { m_SelectionGuard = false; }
        }

        protected override void OnEnable() { base.OnEnable(); if (!s_Systems.Contains(this)) s_Systems.Add(this); }
        protected override void OnDisable() { s_Systems.Remove(this); base.OnDisable(); }

        protected virtual void Update()
        {
            if (current != this) return;
            m_CurrentInputModule = null;
            foreach (var module in GetComponents<BaseInputModule>())
                if (module.IsActive()) { m_CurrentInputModule = module; break; }
            if (!m_FirstSelectionDone)
            {
                m_FirstSelectionDone = true;
                if (m_CurrentSelected == null && m_FirstSelected != null) SetSelectedGameObject(m_FirstSelected);
            }
            if (m_CurrentSelected != null) ExecuteEvents.Execute(m_CurrentSelected, new BaseEventData(this), ExecuteEvents.updateSelectedHandler);
            if (m_CurrentInputModule != null) m_CurrentInputModule.Process();
        }

        // ---- the device's part (not Unity's API): what an input module sends to the selected object ----
        /// <summary>The submit button: OnSubmit on the selected object (a Button clicks). True when something handled it.</summary>
        public bool Submit() { return ExecuteEvents.Execute(m_CurrentSelected, new BaseEventData(this), ExecuteEvents.submitHandler); }
        /// <summary>The cancel button: OnCancel on the selected object. True when something handled it.</summary>
        public bool Cancel() { return ExecuteEvents.Execute(m_CurrentSelected, new BaseEventData(this), ExecuteEvents.cancelHandler); }
        /// <summary>A direction: OnMove on the selected object (a Selectable moves the selection to its neighbour).</summary>
        public bool Move(MoveDirection direction)
        {
            return ExecuteEvents.Execute(m_CurrentSelected, new AxisEventData(this) { moveDir = direction }, ExecuteEvents.moveHandler);
        }
    }

    /// <summary>An input module on the event system's object: while enabled, the event system calls its Process each
    /// frame after OnUpdateSelected; it turns its device's input into Submit, Cancel and Move.</summary>
    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }
        public abstract void Process();
    }
}
