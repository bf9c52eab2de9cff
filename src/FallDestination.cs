/*
 * Marks where a fall ends: when an Interaction-tagged collider enters, it plays the player's
 * fall-end animation, tells the parent FallTrigger to end the fall, and deactivates itself.
 */
using UnityEngine;

public class FallDestination : MonoBehaviour
{
    FallTrigger Falltrigger;

    void OnEnable()
    {
        // The parent FallTrigger is looked up each time this object is enabled, and the parent
        // activates it when a fall starts.
        Falltrigger = GetComponentInParent<FallTrigger>();
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "Interaction")
        {
            FallEnd();
        }
    }

    void FallEnd()
    {
        AreaController.Instance.CurrPlayer.GetComponent<PlayerController>().PlayFallEnd();
        // Without a parent FallTrigger, only the animation plays and the player's physics are left
        // as they are.
        if (Falltrigger != null)
            Falltrigger.FallEnd(true);
        gameObject.SetActive(false);

    }
}
