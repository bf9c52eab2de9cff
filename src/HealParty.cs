/*
 * Sequencer event that heals active party members by a percentage of their maximum health.
 */
using UnityEngine;
using WellFired;
using System.Collections.Generic;

[USequencerFriendlyName("Heal")]
[USequencerEvent("CalberixCinematic/PartyManager/Heal Party")]
public class HealParty : USEventBase 
{
    public List<string> CharacterIDs;
    /// <summary>
    /// Parallel to CharacterIDs: entry i is the percentage for ID i, so the two lists must match in
    /// length.
    /// </summary>
    public List<float> HealPercentage;

    public override void FireEvent()
    {
        for (int i = 0; i < CharacterIDs.Count;i++)
        {
            foreach (var mainCharacter in PartyManager.Instance.CharacterParty)
            {
                if (mainCharacter._ID == CharacterIDs[i])
                {
                    // A character with a MaxValue of 200 and a percentage of 25 receives 200 *
                    // 0.25 = 50.
                    mainCharacter.Health.Increase(mainCharacter.Health.MaxValue*(HealPercentage[i]/100));
                }
            }
            
        }
    }

    public override void ProcessEvent(float deltaTime)
	{
    }
}
