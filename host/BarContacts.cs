// The physics engine's 2D trigger messages for a marker that sweeps along a UI bar (fishing's timed bar), which the
// engine stand-in does not send by itself: after each frame's moves, every zone (a 2D trigger collider under Zones)
// whose span along the bar (its x in the world, where the game may have moved the zones' holder, give or take half its
// rect's width) the marker has come into sends the marker
// OnTriggerEnter2D with the zone's collider, and OnTriggerExit2D once the marker has left it.
using System.Collections.Generic;
using UnityEngine;

public class BarContacts : MonoBehaviour
{
    public Transform Zones;
    private readonly HashSet<Collider2D> _Inside = new HashSet<Collider2D>();

    void LateUpdate()
    {
        float x = transform.position.x;
        foreach (Collider2D zone in Zones.GetComponentsInChildren<Collider2D>())
        {
            var rect = (RectTransform)zone.transform;
            bool inside = Mathf.Abs(x - rect.position.x) <= rect.sizeDelta.x / 2f;
            if (inside && _Inside.Add(zone))
                gameObject.SendMessage("OnTriggerEnter2D", zone, SendMessageOptions.DontRequireReceiver);
            else if (!inside && _Inside.Remove(zone))
                gameObject.SendMessage("OnTriggerExit2D", zone, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnDisable()
    {
        _Inside.Clear();
    }
}
