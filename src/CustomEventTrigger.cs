/*
 * Invokes a configurable UnityEvent when the event chosen in ChgEventType arrives: enable,
 * disable, select, deselect, cancel or submit. Each handler compares its event with ChgEventType
 * and, on a match, calls Process, which invokes Event only when it is not null.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CustomEventTrigger : MonoBehaviour, ISubmitHandler, ICancelHandler, IEventSystemHandler, ISelectHandler, IDeselectHandler
{
    public BaseEnum.EventType ChgEventType;

    public UnityEngine.Events.UnityEvent Event;

    private void Process()
    {
        if (Event != null)
        {
            Event.Invoke();
        }
    }

    private void OnEnable()
    {
        if (ChgEventType == BaseEnum.EventType.OnEnable)
        {
            Process();
        }
    }

    private void OnDisable()
    {
        // A trigger set to OnDeselect fires here too, so it fires both on deselection and on
        // deactivation.
        if (ChgEventType == BaseEnum.EventType.OnDisable || ChgEventType == BaseEnum.EventType.OnDeselect)
        {
            Process();
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        if (ChgEventType == BaseEnum.EventType.OnSelect)
        {
            Process();
        }
    }

    public void OnDeselect(BaseEventData eventData)
    {
        if (ChgEventType == BaseEnum.EventType.OnDeselect)
        {
            Process();
        }
    }

    public void OnCancel(BaseEventData eventData)
    {
        if (ChgEventType == BaseEnum.EventType.OnCancel)
        {
            Process();
        }
    }

    public void OnSubmit(BaseEventData eventData)
    {
        // Submit events are handled by the OnClick setting.
        if (ChgEventType == BaseEnum.EventType.OnClick)
        {
            Process();
        }
    }
}
