using UnityEngine;

/// <summary>
/// A point in the world that acts on the party leader: PreAction runs when the leader steps in and PostAction when
/// the leader leaves; while inside, an interact press (EnterTrigger) calls Activated.
/// </summary>
public class WorldTriggerParticle : WorldTrigger
{
    protected virtual void OnTriggerEnter(Collider coll)
    {
        if (coll == null || coll.tag != "PartyLeader")
        {
            return;
        }
        _ObjectOnTrigger = coll.gameObject;
        PreAction();
        EventManager.Instance.AddListener<EnterTrigger>(Activated);
    }

    /// <summary>
    /// A null collider only stops listening for the interact press.
    /// </summary>
    protected virtual void OnTriggerExit(Collider coll)
    {
        if (EventManager.Instance != null)
        {
            EventManager.Instance.RemoveListener<EnterTrigger>(Activated);
        }
        if (coll != null && coll.tag == "PartyLeader")
        {
            _ObjectOnTrigger = null;
            PostAction();
        }
    }

    protected virtual void PreAction()
    {
    }

    protected virtual void PostAction()
    {
    }

    protected virtual void Activated(EnterTrigger e)
    {
    }
}
