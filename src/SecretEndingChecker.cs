/*
 * Sets the chapter and awards the speed-run achievement if the total play time is within the
 * configured limit. It then merges the world's latest facts with optional inventory facts and
 * tests every RequiredFact against them. If all pass, the all-bosses achievement is awarded and
 * the secret-ending sequence loads; otherwise the credits sequence loads.
 */
using System.Collections.Generic;
using UnityEngine;
using Calberix.core;

public class SecretEndingChecker : InspectorCutsceneEvent
{
    public string EndScene;
    public string SecretEndingPath;
    public string CreditPath;
    public CriterionStatic[] RequiredFact;
    public bool CheckConsumable = false;
    public bool CheckMaterial = false;
    public bool CheckKey = false;

    public override void FireEvent()
    {
        CalberixSharedEvents.UpdateChapter("9");

        // Play time in seconds is InitialTime plus the real time elapsed since
        // WorldSceneStartTime. For example, 7384 s gives hour 2 and minute 3, because 184 s are
        // left over and 184 / 60 is 3.
        float time =  CalberixBackend.Instance.InitialTime + Time.realtimeSinceStartup - CalberixBackend.Instance.WorldSceneStartTime;
        int hour = (int)time / 3600;
        int minute = ((int)time % 3600) / 60;

        float SpeedRunHour = CalberixBackend.Instance.GetConstantValueFormula("SpeedRunHour");
        float SpeedRunMinute = CalberixBackend.Instance.GetConstantValueFormula("SpeedRunMinute");

        // Within the limit means a smaller hour, or the same hour with minutes up to and including
        // SpeedRunMinute.
        if (hour < SpeedRunHour || ((hour == SpeedRunHour) && (minute <= SpeedRunMinute)))
        {
            PartyManager.Instance.AchievementData.CompleteSpeedRun(true);
        }

        // The facts are copied into a new list, so the inventory facts added next do not go into
        // WorldInfo.LatestFacts.
        List<Fact> CombinedFacts = new List<Fact>(PartyManager.Instance.WorldInfo.LatestFacts);

        if (CheckConsumable) CombinedFacts.AddRange(PartyManager.Instance.Inventory.GetInventoryFacts(Item.Type.Consumable));
        if (CheckMaterial) CombinedFacts.AddRange(PartyManager.Instance.Inventory.GetInventoryFacts(Item.Type.CraftingMaterial));
        if (CheckKey) CombinedFacts.AddRange(PartyManager.Instance.Inventory.GetInventoryFacts(Item.Type.Key));

        bool AllPassed = true;

        for (int i = 0; i < RequiredFact.Length; i++)
        {
            CriterionStatic validator = RequiredFact[i];
            bool FailStatus = false;

            for (int j = 0; j < validator.Criterion.Length && !FailStatus; j++)
            {
                double FactValue = 0;

                // Find returns the first fact with this name, so world facts win over inventory
                // facts of the same name. A missing fact is compared as 0.
                Fact FoundFact = CombinedFacts.Find(x => x.Name == validator.Criterion);

                if (FoundFact != null)
                {
                    FactValue = FoundFact.Value;
                }

                if (!validator.Compare(FactValue))
                {
                    FailStatus = true;
                }
            }

            if (FailStatus)
            {
                AllPassed = false;
            }
        }

        // An empty RequiredFact array leaves AllPassed true, which leads to the secret ending.
        if (AllPassed)
        {
            PartyManager.Instance.AchievementData.BeatAllBoss(true);
            WorldSceneManager.TransNonWorldToSequence(SecretEndingPath);
        }
        else
        {
            WorldSceneManager.TransNonWorldToSequence(CreditPath);
        }
    }
}
