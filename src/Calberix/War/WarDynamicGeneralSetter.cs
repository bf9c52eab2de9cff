/*
 * Builds participant lists and troop counts from the world's latest facts.
 * SetAllySkirmishParticipant and SetMainWarDynamicGeneral keep the given participants and append
 * an ally entry for each configured general whose criteria all pass against PartyManager's facts.
 * They append every general when GlobalGameStatus reports testing. GetTroopProgressions starts at
 * BaseTroop and adds the increase of each quest whose criteria pass.
 */
using System.Collections.Generic;
using Calberix.core;
using UnityEngine;

namespace Calberix.War
{
    public class WarDynamicGeneralSetter : MonoBehaviour
    {
        [SerializeField] private List<DynamicPlayerGeneral> MainWarDynamicGenerals;
        [SerializeField] private List<DynamicPlayerGeneral> SkirmishDynamicGenerals;
        [SerializeField] private List<TroopIncreasingQuest> TroopIncreasingQuests;

        /// <summary>
        /// Starting value of GetTroopProgressions before any quest increase is added.
        /// </summary>
        public int BaseTroop;

        public WarParticipantModel[] SetAllySkirmishParticipant(WarParticipantModel[] participantModels)
        {
            // A list of the latest facts, searched by name for every criterion.
            List<Fact> latestFacts = new List<Fact>(PartyManager.Instance.WorldInfo.LatestFacts);
            List<WarParticipantModel> returnedModel = new List<WarParticipantModel>();
            bool isTestingFlag = GlobalGameStatus.Instance.IsTesting;

            // Incoming participants keep their order at the front of the result.
            for (int i = 0; i < participantModels.Length; i++)
            {
                returnedModel.Add(participantModels[i]);
            }

            for (int i = 0; i < SkirmishDynamicGenerals.Count; i++)
            {
                bool pass = true;

                // Stops at the first failing criterion, so a general with no criteria passes.
                for (int j = 0; j < SkirmishDynamicGenerals[i].Criterion.Length && pass; j++)
                {
                    // A fact missing from the list is compared as 0.
                    double valToComp = 0;
                    Fact criterionFact = latestFacts.Find(x => x.Name == SkirmishDynamicGenerals[i].Criterion[j].Criterion);
                    if (criterionFact != null)
                    {
                        valToComp = criterionFact.Value;
                    }

                    if (!SkirmishDynamicGenerals[i].Criterion[j].Compare(valToComp))
                    {
                        pass = false;
                    }
                }

                // The testing flag adds every general regardless of its criteria.
                if (pass || isTestingFlag)
                {
                    WarParticipantModel newParticipant = new WarParticipantModel();

                    newParticipant.ID = SkirmishDynamicGenerals[i].ID;
                    newParticipant.UniqueID = SkirmishDynamicGenerals[i].UniqueID;
                    newParticipant.CheckProgression = SkirmishDynamicGenerals[i].HaveProgression;
                    newParticipant.ProgressionCharID = SkirmishDynamicGenerals[i].ProgressionCharID;
                    // Added generals get DeploymentBatch -1, the ally faction and player control,
                    // while ID, UniqueID and progression fields come from the configured entry.
                    newParticipant.DeploymentBatch = -1;
                    newParticipant.Faction = WarFaction.Ally;
                    newParticipant.Controllable = true;

                    returnedModel.Add(newParticipant);
                }
            }

            return returnedModel.ToArray();
        }

        /// <summary>
        /// Same procedure as SetAllySkirmishParticipant, reading MainWarDynamicGenerals instead.
        /// </summary>
        public WarParticipantModel[] SetMainWarDynamicGeneral(WarParticipantModel[] participantModels)
        {
            List<Fact> latestFacts = new List<Fact>(PartyManager.Instance.WorldInfo.LatestFacts);
            List<WarParticipantModel> returnedModel = new List<WarParticipantModel>();
            bool isTestingFlag = GlobalGameStatus.Instance.IsTesting;

            for (int i = 0; i < participantModels.Length; i++)
            {
                returnedModel.Add(participantModels[i]);
            }

            for (int i = 0; i < MainWarDynamicGenerals.Count; i++)
            {
                bool pass = true;

                for (int j = 0; j < MainWarDynamicGenerals[i].Criterion.Length && pass; j++)
                {
                    double valToComp = 0;
                    Fact criterionFact = latestFacts.Find(x => x.Name == MainWarDynamicGenerals[i].Criterion[j].Criterion);
                    if (criterionFact != null)
                    {
                        valToComp = criterionFact.Value;
                    }

                    if (!MainWarDynamicGenerals[i].Criterion[j].Compare(valToComp))
                    {
                        pass = false;
                    }
                }

                if (pass || isTestingFlag)
                {
                    WarParticipantModel newParticipant = new WarParticipantModel();

                    newParticipant.ID = MainWarDynamicGenerals[i].ID;
                    newParticipant.UniqueID = MainWarDynamicGenerals[i].UniqueID;
                    newParticipant.CheckProgression = MainWarDynamicGenerals[i].HaveProgression;
                    newParticipant.ProgressionCharID = MainWarDynamicGenerals[i].ProgressionCharID;
                    newParticipant.DeploymentBatch = -1;
                    newParticipant.Faction = WarFaction.Ally;
                    newParticipant.Controllable = true;

                    returnedModel.Add(newParticipant);
                }
            }

            return returnedModel.ToArray();
        }

        /// <summary>
        /// Unlike the participant methods, this ignores the testing flag. Example: BaseTroop 100
        /// with quests worth 20 and 30, where only the first passes, returns 120.
        /// </summary>
        public int GetTroopProgressions()
        {
            List<Fact> latestFacts = new List<Fact>(PartyManager.Instance.WorldInfo.LatestFacts);
            int totalTroopIncrease = BaseTroop;

            for (int i = 0; i < TroopIncreasingQuests.Count; i++)
            {
                bool pass = true;

                for (int j = 0; j < TroopIncreasingQuests[i].Criterion.Length && pass; j++)
                {
                    double valToComp = 0;
                    Fact criterionFact = latestFacts.Find(x => x.Name == TroopIncreasingQuests[i].Criterion[j].Criterion);
                    if (criterionFact != null)
                    {
                        valToComp = criterionFact.Value;
                    }

                    if (!TroopIncreasingQuests[i].Criterion[j].Compare(valToComp))
                    {
                        pass = false;
                    }
                }

                if (pass)
                {
                    totalTroopIncrease += TroopIncreasingQuests[i].TroopIncrease;
                }
            }

            return totalTroopIncrease;
        }
    }
}
