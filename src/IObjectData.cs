/*
 * A UI data holder that handles EventSystem select events and lets callers set, get and refresh
 * untyped data.
 */
using UnityEngine.EventSystems;

public interface IObjectData : IEventSystemHandler, ISelectHandler
{
    void SetData(object obj);
    object GetData();
    void RefreshData();
}
