/*
 * Clicking this object's collider broadcasts one info-text event holding its attribute text
 * followed by its info text.
 */
using UnityEngine;


public class BattlerInfo : MonoBehaviour
{
    public string AttributeInfoText;
    public string InfoText;

    void OnMouseDown()
    {
        EventManager.Instance.TriggerEvent(new Calberix.battle.UpdateInfoTextEvent(AttributeInfoText + InfoText));
    }
}
