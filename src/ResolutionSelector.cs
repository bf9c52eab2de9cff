/*
 * Receives an update-selected event every frame while selected, but does nothing with it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ResolutionSelector : MonoBehaviour, IUpdateSelectedHandler, IEventSystemHandler
{
    public void OnUpdateSelected(BaseEventData eventData)
    {
    }
}
