/*
 * Sequencer event that adds party members by ID, one per frame, from a coroutine started when the
 * event fires.
 */
using UnityEngine;
using System.Collections;
using WellFired;
using System.Collections.Generic;

[USequencerEvent("CalberixCinematic/PartyManager/Add Party Member")]
[USequencerFriendlyName("Add Member")]
public class AddParty : USEventBase 
{
    public List<string> NewMemberIds;
    
    public override void FireEvent()
    {
        StartCoroutine(Activities());
    }

    private IEnumerator Activities()
    {
        foreach (string NewMemberId in NewMemberIds)
        {
            // Yields before each add, so three IDs are added on the first, second and third frames
            // after firing.
            yield return null;

            PartyManager.Instance.AddNewCharacter(NewMemberId);    
        }
        
    }

    public override void ProcessEvent(float deltaTime)
	{
	}
    
}
