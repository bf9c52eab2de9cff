/*
 * Fires a WarAnimationEndEvent through EventManager each time WarAnimationEnd is called.
 */
using UnityEngine;

public class WarEndListener : MonoBehaviour
{
    public void WarAnimationEnd()
    {
        EventManager.Instance.TriggerEvent(new Calberix.War.WarAnimationEndEvent());
    }
}
