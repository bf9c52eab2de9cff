/*
 * Raises StartFrostBiteEvent(true) when the party leader enters and StartFrostBiteEvent(false)
 * when it leaves, each after the base particle trigger has handled the collider.
 */
using Calberix.core;
using UnityEngine;

public class FrostBiteResetTrigger : WorldTriggerParticle
{
    protected override void OnTriggerEnter(Collider coll)
    {
        base.OnTriggerEnter(coll);
        if (coll.tag == "PartyLeader")
        {
            EventManager.Instance.TriggerEvent(new StartFrostBiteEvent(true));
        }
    }

    protected override void OnTriggerExit(Collider coll)
    {
        base.OnTriggerExit(coll);
        if (coll.tag == "PartyLeader")
        {
            EventManager.Instance.TriggerEvent(new StartFrostBiteEvent(false));
        }
    }

    protected override void PreAction()
    {
        SetFrostBite(false);
    }

    protected override void PostAction()
    {
        SetFrostBite(true);
    }

    private void OnDisable()
    {
        // The base exit handler receives a null collider here, and this class's own exit override
        // is not called, so no StartFrostBiteEvent is sent on disable.
        base.OnTriggerExit(null);
    }

    void SetFrostBite(bool replay)
    {
    }

    protected override void Activated(EnterTrigger e)
    {
        SetFrostBite(false);
        // The handler unsubscribes itself, so it runs once per EnterTrigger subscription.
        EventManager.Instance.RemoveListener<EnterTrigger>(Activated);
    }
}
