/*
 * Heals party members by a percentage of their maximum health: everyone, listed IDs, or both. The
 * All pass covers active and non-active members. The ID pass runs afterwards either way, so a
 * listed character is healed twice when All is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class HealPartyInspector : InspectorCutsceneEvent
{
    public bool All = false;
    public List<string> CharacterIDs;
    /// <summary>
    /// Indexed in step with CharacterIDs; each value is a percentage, so 50 heals half of MaxValue.
    /// </summary>
    public List<float> HealPercentage;
    public float AllHealPercentageValue = 100f;

    public override void FireEvent()
    {
        if (All)
        {
            foreach (var mainCharacter in PartyManager.Instance.CharacterParty)
            {
                mainCharacter.Health.Increase(mainCharacter.Health.MaxValue * (AllHealPercentageValue / 100)); 
            }

            foreach (var mainCharacter in PartyManager.Instance.NonActiveParty)
            {
                mainCharacter.Health.Increase(mainCharacter.Health.MaxValue * (AllHealPercentageValue / 100));
            }
        }
        for (int i = 0; i < CharacterIDs.Count; i++)
        {
            bool valFound = false;
            foreach (var mainCharacter in PartyManager.Instance.CharacterParty)
            {
                if (mainCharacter._ID == CharacterIDs[i])
                {
                    valFound = true;
                    mainCharacter.Health.Increase(mainCharacter.Health.MaxValue * (HealPercentage[i] / 100));
                }
            }

            // The non-active party is searched only when no active member had the ID, and IDs
            // found in neither list are ignored.
            if (!valFound)
            {
                foreach (var mainCharacter in PartyManager.Instance.NonActiveParty)
                {
                    if (mainCharacter._ID == CharacterIDs[i])
                    {
                        valFound = true;
                        mainCharacter.Health.Increase(mainCharacter.Health.MaxValue * (HealPercentage[i] / 100));
                    }
                }
            }
        }
    }
}
