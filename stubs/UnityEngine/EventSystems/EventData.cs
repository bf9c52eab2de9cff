// Stand-in for Unity's UnityEngine.EventSystems event data and handler interfaces, not Unity itself: the
// messages that the EventSystem sends to the components of the selected object (select, deselect, submit,
// cancel, move, update-selected) and the pointer enter/exit messages (no pointer sends them here), with the data they carry.
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public enum MoveDirection { Left, Up, Right, Down, None }

    public class BaseEventData
    {
        readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }

        /// <summary>Setting it selects that object in the event system that made this data.</summary>
        public GameObject selectedObject
        {
            get { return m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null; }
            set { if (m_EventSystem != null) m_EventSystem.SetSelectedGameObject(value, this); }
        }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { moveDir = MoveDirection.None; }
        public MoveDirection moveDir { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
}
