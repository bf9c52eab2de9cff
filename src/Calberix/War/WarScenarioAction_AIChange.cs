/*
 * Reassigns AI types to units named by unique ID, then replaces the AI brain's four objective
 * proximity lists and rebuilds its proximity maps. The whole action runs in a single step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Calberix.War {
    #region WarScenarioAction_AIChange

    public class WarScenarioAction_AIChange : WarScenarioAction {

        /// <summary>
        /// Pairs a unit's unique ID with the AI type it switches to.
        /// </summary>
        [Serializable]
        public struct UnitAIPair {
            public string UniqueID;
            public WarAIType NewAIType;
        }

        public List<UnitAIPair> ChangedAI;
        public List<ObjectiveAndProximities> NewAllyObjectiveGrids;
        public List<ObjectiveAndProximities> NewEnemyObjectiveGrids;
        public List<ObjectiveAndProximities> NewAllyObjectiveChars;
        public List<ObjectiveAndProximities> NewEnemyObjectiveChars;

        public WarScenarioAction_AIChange() {

        }

        public override IEnumerator DoAction() {
            var AllCharacters = WarInfo.WarParticipant.ParticipantCondition.GetAllCharacters();
            for (int i = 0; i < ChangedAI.Count; ++i) {
                // IDs with no matching character are skipped; the first match is the one changed.
                WarCharacter changedAIchar = AllCharacters.Find(x => x.UniqueID.Equals(ChangedAI[i].UniqueID));
                if (changedAIchar != null) {
                    changedAIchar.AIType = ChangedAI[i].NewAIType;
                }
            }

            // The lists replace the brain's lists rather than merging into them, and all four must
            // be set before CreateProximityMaps rebuilds from them.
            WarInfo.AIBrain.AllyGridsToProtectProximities = NewAllyObjectiveGrids;
            WarInfo.AIBrain.EnemyGridsToProtectProximities = NewEnemyObjectiveGrids;
            WarInfo.AIBrain.AllyCharactersToProtectProximities = NewAllyObjectiveChars;
            WarInfo.AIBrain.EnemyCharactersToProtectProximities = NewEnemyObjectiveChars;
            WarInfo.AIBrain.CreateProximityMaps();
            yield break;
        }
    }
    #endregion
}
