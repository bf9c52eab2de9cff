// The physics engine's trigger messages for one moving body (the party leader), which the engine stand-in does not
// send by itself: each step, every enabled collider of the body that overlaps an enabled collider elsewhere (bounds),
// one of the two being a trigger, makes a pair. A new pair sends OnTriggerEnter, a kept pair OnTriggerStay and a pair
// that no longer overlaps OnTriggerExit, to both objects with the other's collider. As in Unity, a pair whose
// collider was switched off or whose object was deactivated or destroyed is dropped without a message.
using System.Collections.Generic;
using UnityEngine;

public static class Contacts
{
    static HashSet<(Collider body, Collider other)> s_Inside = new HashSet<(Collider, Collider)>();

    public static void Step(GameObject body)
    {
        var now = new HashSet<(Collider, Collider)>();
        if (body != null && body.activeInHierarchy)
        {
            Collider[] all = Object.FindObjectsOfType<Collider>();
            foreach (Collider mine in body.GetComponentsInChildren<Collider>())
            {
                if (!mine.enabled) continue;
                foreach (Collider other in all)
                {
                    if (other.enabled && !other.transform.IsChildOf(body.transform) && (mine.isTrigger || other.isTrigger)
                        && mine.bounds.Intersects(other.bounds))
                        now.Add((mine, other));
                }
            }
        }

        foreach (var pair in s_Inside)
        {
            if (!now.Contains(pair) && Live(pair.body) && Live(pair.other))
                Send(pair, "OnTriggerExit");
        }
        foreach (var pair in now)
            Send(pair, s_Inside.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
        s_Inside = now;
    }

    /// <summary>Forgets every pair (a new scene, a new engine).</summary>
    public static void Clear()
    {
        s_Inside.Clear();
    }

    static bool Live(Collider c)
    {
        return c != null && c.enabled && c.gameObject.activeInHierarchy;
    }

    static void Send((Collider body, Collider other) pair, string message)
    {
        if (Live(pair.other)) pair.other.gameObject.SendMessage(message, pair.body, SendMessageOptions.DontRequireReceiver);
        if (Live(pair.body)) pair.body.gameObject.SendMessage(message, pair.other, SendMessageOptions.DontRequireReceiver);
    }
}

/// <summary>The physics engine's part while the player plays from the keyboard (--keys): the leader's trigger messages each frame.</summary>
public class LeaderContacts : MonoBehaviour
{
    void LateUpdate()
    {
        if (AreaController.Instance != null && AreaController.Instance.CurrPlayer != null)
            Contacts.Step(AreaController.Instance.CurrPlayer);
    }
}
