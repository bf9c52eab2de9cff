using UnityEngine;

namespace Calberix.War {
    /// <summary>
    /// A static registry; each manager fills its own field, and the field is read as null until
    /// that manager is ready.
    /// </summary>
    public class WarInfo : MonoBehaviour {

        /// <summary>
        /// WarLocation is used for tracking scenario uses
        /// </summary>
        public static string CurrentWarID;
        public static StateController StateController;
        public static WarScenarioController ScenarioController;
        public static WarParticipant WarParticipant;
        public static GridController GridController;
        public static MovementController MovementController;
        public static CharacterPanelController CharacterPanelController;
        public static WarUIController WarUIController;
        public static WarUIController TopPanel;
        public static WarTurnController TurnController;
        public static WarStrengthWeakness WarStrengthWeakness;
        public static WarVisionController WarVisionController;
        public static AIBrain AIBrain;

        /// <summary>
        /// data carrier from world map. Usualy for hero npc winlose
        /// </summary>
        public static TransitionData TransData;

        /// <summary>
        /// using the static varaible to make sure all manager has been initialized
        /// </summary>
        /// <returns></returns>
        public static bool WarDataComplete() {
            // TopPanel, MovementController's users and CurrentWarID are not part of this check,
            // except MovementController itself; TopPanel is never waited on.
            return TurnController != null && WarUIController != null && CharacterPanelController != null && StateController != null &&
                ScenarioController != null && WarParticipant != null && GridController != null && MovementController != null &&
                WarStrengthWeakness != null && WarVisionController != null && AIBrain != null && TransData != null;
        }
    }
}
