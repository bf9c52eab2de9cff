/*
 * Unity component that holds tunable AI weights as public fields, together with an AI category. It
 * holds no logic of its own. Because the fields are serialized, values set on a scene object or
 * prefab in the Inspector take the place of the initialisers written here.
 */
using Calberix.core;
using UnityEngine;

namespace Calberix.War
{
    public class AIConstants : MonoBehaviour
    {

        //constants for AI value calculations
        public AICategory AI_CATEGORY;

        public float NEARBY_ENEMY_BASE = 0.8f;
        public float NEARBY_ENEMY_REDUCER = -0.15f;

        public float NEARBY_STRONG_ENEMY_BONUS = -0.8f;
        public float NEARBY_WEAK_ENEMY_BONUS = 1f;

        public float ATTACK_ENABLE_ENEMIES = -0.2f;
        public float FLANKING_ENEMIES = -0.6f;
        public float ATTACK_ENABLE_STRONG = -0.6f;

        public float ENEMY_IN_ATTACKABLE_GRID = 0.6f;
        public float STRONG_ENEMY_IN_ATTACKABLE_GRID = -0.4f;
        public float WEAK_ENEMY_IN_ATTACKABLE_GRID = 0.4f;
        public float MULTIPLE_ENEMY_IN_ATTACKABLE_GRID = -0.5f;
        public float LOW_HP_IN_ATTACKABLE_GRID = 0.8f;

        public float ENEMY_TO_FLANK = 1.2f;
        public float ATTACK_AC_REMAINS = 0.8f;
        public float ALLY_AROUND = 0.8f;
        public float ALLY_IN_GRID = 0.8f;
        public float GRID_STAT_MODIFIER = 1.2f;
        public float GRID_AC_DISTANCE = -0.1f;
        public float DISTANCE_TO_OBJECTIVE = -0.4f;
        public float SPECIAL_GRID_PASSED_REDUCER = -1f;

        public float BASE_GRID = 2f;
        public float OUTPOST_TO_CONTEST = 1f;
        public float RETREATING_TO_HEAL = 2f;

        public float ATTACK_PRIORITY_WEIGHT = 1.5f;

        public float MAX_DISTANCE = 5f;
        /// <summary>
        /// SENSE_RANGE is an int, unlike the float MAX_DISTANCE, so it can only hold whole
        /// distances.
        /// </summary>
        public int SENSE_RANGE = 5;

        //for moving
        public float IN_MAX_RANGE = 1f;
        /// <summary>
        /// Has no initialiser, so it is 0 unless set in the Inspector; the same holds for
        /// MOVE_MINIMUM_WEIGHT and AIR_ROAD_SNIPE.
        /// </summary>
        public float BEHIND_FRONTLINE;
        public float FLANKING = 2f;
        public float SINGLE_UNIT = 1.5f;
        public float MULTIPLE_UNITS = -1f;

        public float WINNING_CLASS = 1f;
        public float LOSING_CLASS = -1f;

        public float OBJECTIVE_CHARACTER = 2f;

        public float TAUNT = 0.8f;

        //for strategy AI
        public float ADDITIONALTARGETGRID = 1f;
        public float STACKINGTARGETCHAR = -0.3f;
        public float STRONGENEMYPRIORITY = 0.4f;
        public float MOVE_MINIMUM_WEIGHT;
        public float AIR_ROAD_SNIPE;

        /// <summary>
        /// The explicit values keep the stored integers stable, because Unity serializes enum
        /// fields by their number; reordering the names would otherwise change what saved assets
        /// mean.
        /// </summary>
        public enum AICategory
        {
            Defensive = 0,
            Balanced = 1,
            Offensive = 2
        }
    }
}
