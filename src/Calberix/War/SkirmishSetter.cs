/*
 * Fills the enemy factions of a skirmish with randomly generated participants.
 * SetSkirmishParticipants replaces each enemy faction's array with a longer one built by
 * SetFactionParticipant. That method rolls a member count for each group, picks random grids near
 * the group's centres and builds each member through CreateParticipantModel. Each model draws a
 * random unit template, is scaled by Difficulty and gets an AI type derived from the group's
 * aggressiveness.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Calberix.War
{
    public class SkirmishSetter : MonoBehaviour
    {
        public int Difficulty;

        public SkirmishFactionData Enemy1RandomConfiguration, Enemy2RandomConfiguration, Enemy3RandomConfiguration;

        Dictionary<WarFaction, WarParticipantModel[]> ParticipantDictionary;
        /// <summary>
        /// Writes into the passed dictionary, which is also kept in ParticipantDictionary. With
        /// numberOfFaction 3, Enemy1 and Enemy2 are filled, and with 4 all three are; each key
        /// filled must already exist.
        /// </summary>
        public void SetSkirmishParticipants(Dictionary<WarFaction, WarParticipantModel[]> _participantData, int numberOfFaction)
        {
            ParticipantDictionary = _participantData;

            _participantData[WarFaction.Enemy1] = SetFactionParticipant(Enemy1RandomConfiguration, _participantData[WarFaction.Enemy1]);
            if (numberOfFaction > 2)
                _participantData[WarFaction.Enemy2] = SetFactionParticipant(Enemy2RandomConfiguration, _participantData[WarFaction.Enemy2]);
            if (numberOfFaction > 3)
                _participantData[WarFaction.Enemy3] = SetFactionParticipant(Enemy3RandomConfiguration, _participantData[WarFaction.Enemy3]);
        }

        /// <summary>
        /// The result keeps the current participants at the front and appends TotalUnitCount
        /// generated ones, as long as Groups is not empty.
        /// </summary>
        public WarParticipantModel[] SetFactionParticipant(SkirmishFactionData data, WarParticipantModel[] currentParticipants)
        {
            //Calculate needed size
            int sizeOfEnemies = currentParticipants.Length + data.TotalUnitCount;
            WarParticipantModel[] enemies = new WarParticipantModel[sizeOfEnemies];

            //Copy current participants
            for (int i = 0; i < currentParticipants.Length; i++)
                enemies[i] = currentParticipants[i];

            int counter = currentParticipants.Length;
            for (int i = 0; i < data.Groups.Count; i++)
            {
                List<int> spawnables = GetSpawnableGrids(data.Groups[i].SpawnableCenterGrid, data.Groups[i].ExceptionGrid);

                // UnityEngine.Random.Range with ints excludes the upper bound, so max + 1 makes
                // max itself reachable.
                int numberOfMember = Random.Range(data.Groups[i].min, data.Groups[i].max + 1);
                // A roll that would overflow the array is cut to the slots left, and the last
                // group always takes all remaining slots. With 2 current participants and
                // TotalUnitCount 5, the size is 7; if group 0 rolls 3 (counter 5) and the last
                // group rolls 1, its count is raised to 2 to reach 7.
                if(counter + numberOfMember > sizeOfEnemies)
                {
                    numberOfMember = sizeOfEnemies - counter;
                }
                else if (numberOfMember + counter < sizeOfEnemies && i == data.Groups.Count-1)
                {
                    numberOfMember = sizeOfEnemies - counter;
                }

                for (int j = 0; j < numberOfMember; j++)
                {
                    // Grids are picked independently, so two members may land on the same grid,
                    // and a grid listed twice is twice as likely to be picked.
                    int indx = spawnables[Random.Range(0, spawnables.Count)];

                    enemies[counter] = CreateParticipantModel(data, indx, i, j);

                    counter++;
                }
            }

            return enemies;
        }

        public WarParticipantModel CreateParticipantModel(SkirmishFactionData data, int gridID, int groupidx, int specificNumber)
        {
            WarParticipantModel model = new WarParticipantModel();

            // Each member draws its own template, so one group can mix unit types.
            RawParticipantModel sampleUnit = data.Units[Random.Range(0, data.Units.Count)];

            // The numeric part joins group and member index as text, so group 1, member 2 gives
            // the base ID followed by " 12".
            model.UniqueID = sampleUnit.BaseUniqueID + " " + groupidx + specificNumber;
            model.ID = sampleUnit.ID;
            model.Faction = data.Faction;
            model.StartingTroop = sampleUnit.StartingTroops;
            // Runs after StartingTroop is set because it scales that value.
            SetDifficultyToModel(model);

            model.AIType = SetAIType(sampleUnit.AIType, data.Groups[groupidx].Aggresiveness);
            model.Controllable = false;
            model.DeploymentBatch = data.Groups[groupidx].Batch;

            model.GridID = gridID;
            model.startDirection = data.Groups[groupidx].FaceDirection;
            

            return model;
        }

        /// <summary>
        /// Collects the grids within range 2 of each centre, keeping duplicates where ranges
        /// overlap, removes the exception grids and returns the remaining grid IDs.
        /// </summary>
        public List<int> GetSpawnableGrids(List<Grid> CenterGrids, List<Grid> Exceptions)
        {
            List<Grid> temporaryGrids = new List<Grid>();
            for (int i = 0; i < CenterGrids.Count; i++)
            {
                temporaryGrids.AddRange(CenterGrids[i].GetAllGridsWithinRange(2, true, false));
            }

            for (int i = 0; i < Exceptions.Count; i++)
            {
                // RemoveAll drops every match, so a grid shared by two centers is excluded too.
                Grid exception = Exceptions[i];
                temporaryGrids.RemoveAll(g => Equals(g, exception));
            }

            List<int> returnGrids = new List<int>();
            for (int i = 0; i < temporaryGrids.Count; i++)
            {
                returnGrids.Add(temporaryGrids[i].ID);
            }

            return returnGrids;
        }

        /// <summary>
        /// Aggressiveness -2 to 2 picks a variant from most defensive to assault. Other values give
        /// the middle variant, and base types other than Frontliner and Archers give
        /// TerritorialFrontliner.
        /// </summary>
        WarAIType SetAIType(WarAIType BaseType, int aggresiveness)
        {
            if(BaseType == WarAIType.Frontliner)
            {
                switch (aggresiveness)
                {
                    case -2: return WarAIType.BaseDefender;
                    case -1: return WarAIType.DefensiveFrontliner;
                    case 0: return WarAIType.TerritorialFrontliner;
                    case 1: return WarAIType.AggresiveFrontliner;
                    case 2: return WarAIType.AssaulterFrontliner;
                    default: return WarAIType.TerritorialFrontliner;
                }
            }
            else if(BaseType == WarAIType.Archers)
            {
                switch (aggresiveness)
                {
                    case -2: return WarAIType.SniperArcher;
                    case -1: return WarAIType.DefensiveArchers;
                    case 0: return WarAIType.Archers;
                    case 1: return WarAIType.OffensiveArcher;
                    case 2: return WarAIType.AssaulterArchers;
                    default: return WarAIType.Archers;
                }
            }

            return WarAIType.TerritorialFrontliner;
        }

        /// <summary>
        /// Scales the starting troops and sets penalties: with 50 troops, Difficulty -2 gives 15,
        /// -1 gives 30 and 1 gives 60. Any other value, 0 included, leaves the model unchanged.
        /// </summary>
        void SetDifficultyToModel(WarParticipantModel model)
        {
            switch (Difficulty)
            {
                case -2:
                    model.HPPenalty = 0.6f;
                    model.StatPenalty = 0.6f;
                    model.StartingTroop = Mathf.RoundToInt(0.3f * (float)model.StartingTroop);
                    break;
                case -1:
                    model.HPPenalty = 0.4f;
                    model.StatPenalty = 0.2f;
                    model.StartingTroop = Mathf.RoundToInt(0.6f * (float)model.StartingTroop);
                    break;
                case 1:
                    model.HPPenalty = -0.2f;
                    model.StartingTroop = Mathf.RoundToInt(1.2f * (float)model.StartingTroop);
                    break;
                default:
                    break;
            }
        }
    }
}
