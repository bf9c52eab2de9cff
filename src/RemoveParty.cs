/*
 * Sequencer event that, when fired, removes the party member whose ID is RemovedMemberId through
 * PartyManager.
 */
using UnityEngine;
using WellFired;

[USequencerFriendlyName("Remove Member")]
[USequencerEvent("CalberixCinematic/PartyManager/Remove Party Member")]
public class RemoveParty : USEventBase 
{
    public string RemovedMemberId;

    public override void FireEvent()
    {
        PartyManager.Instance.RemoveCharacter(RemovedMemberId);
    }

    public override void ProcessEvent(float deltaTime)
	{
	}
}
