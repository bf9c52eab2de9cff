/*
 * Sequencer event that can clear the party's battle formations and then adds one formation per
 * character, one per frame.
 */
using UnityEngine;
using System.Collections;
using WellFired;
using System.Collections.Generic;

[USequencerEvent("CalberixCinematic/PartyManager/Set Formations")]
[USequencerFriendlyName("Set Formations")]
public class SetFormations : USEventBase 
{
    public List<string> CharacterIds;
    public List<Vector2> Positions;
    public bool Clear;
    
    public override void FireEvent()
    {
        StartCoroutine(Activities());
    }

    private IEnumerator Activities()
    {
        // Clearing happens before the first yield, on the frame the event fires.
        if (Clear)
        {
            PartyManager.Instance.BattleFormations.Formations.Clear();    
        }

        for (int i = 0; i < CharacterIds.Count; i++)
        {
            yield return null;

            // Positions[i] pairs with CharacterIds[i], so Positions needs at least as many entries
            // as CharacterIds.
            PartyManager.Instance.BattleFormations.AddFormation(CharacterIds[i], Positions[i]);    
        }
        
    }

    public override void ProcessEvent(float deltaTime)
	{
	}
    
}
