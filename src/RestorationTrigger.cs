/*
 * Heal point for the party: PreAction and Activated both set each party member's health to its
 * MaxValue. AreaController.insideHealPoint is true while the party leader is inside and false
 * after it leaves.
 */
using Calberix.core;
using UnityEngine;

public class RestorationTrigger : WorldTriggerParticle
{
    protected override void PreAction()
    {
        foreach(MainCharacter c in PartyManager.Instance.CharacterParty)
        {
            // Each member's current health is set to its MaxValue, so members already at full
            // health stay the same.
            c.Health.ChangeCurrentValue(c.Health.MaxValue);
        }
    }

    protected override void OnTriggerEnter(Collider coll)
    {
        base.OnTriggerEnter(coll);
        if (coll.tag == "PartyLeader")
        {
            // The flag is set after the base entry handling has run.
            AreaController.Instance.insideHealPoint = true;
        }
    }

    protected override void OnTriggerExit(Collider coll)
    {
        base.OnTriggerExit(coll);
        if (coll.tag == "PartyLeader")
        {
            AreaController.Instance.insideHealPoint = false;
        }
    }

    protected override void Activated(EnterTrigger e)
    {
        foreach (MainCharacter c in PartyManager.Instance.CharacterParty)
        {
            c.Health.ChangeCurrentValue(c.Health.MaxValue);
        }
    }
}
