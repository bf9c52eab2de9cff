/*
 * Builds the tournament selection list from every tournament the backend returns. The base
 * generator asks CheckConditionPreUpdate about each one, which passes only when all of the
 * tournament's unlock requirements hold against current world facts. Buttons are named by the
 * tournament's display name.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GenerateTournamentList : AbsObjectListGenerator
{
    protected override void StartLoopUpdate()
    {
        foreach (Tournament tournament in CalberixBackend.Instance.GetAllTournament())
        {
            UpdateEachButton(tournament);
        }
    }

    protected override bool CheckConditionPreUpdate(object data)
    {
        Tournament targetTourney = ((Tournament)data);

        // Counts the requirements that pass. A fact missing from world info is skipped and never
        // counts, so it keeps the tournament locked. A tournament with no requirements gives 0 ==
        // 0 and is unlocked.
        int successCriterion = 0;
        foreach (var criteria in targetTourney.UnlockRequirement)
        {
            var tFactValue = PartyManager.Instance.WorldInfo.GetFact(criteria.Criterion);

            if (tFactValue == null) { continue; }
            if (criteria.Compare(tFactValue.Value))
            {
                successCriterion++;
            }
        }

        if (successCriterion == targetTourney.UnlockRequirement.Count)
        {
            return true;
        }

        return false;
    }

    protected override void SetButtonName(Button button, object data)
    {
        if (!(data is Tournament)) { return; }

        button.name = ((Tournament)data).GetName();
    }

    protected override void AfterDataUpdatedProcess(IObjectData objectData, object data)
    {
        
    }
}
