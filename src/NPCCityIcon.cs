/*
 * Each time it is enabled, broadcasts NameIcon and its transform as a ShowNPCIconEvent.
 */
using UnityEngine;

public class NPCCityIcon : MonoBehaviour {
    public string NameIcon;
    void OnEnable () {
        if (EventManager.Instance) {
            EventManager.Instance.TriggerEvent(new ShowNPCIconEvent(NameIcon, transform));
        }
    }
}
