/*
 * Names world sound effects as an enum nested in the partial WwiseManager class, with the warning
 * for public members lacking XML doc comments turned off.
 */
#pragma warning disable 1591

using UnityEngine;

public partial class WwiseManager : MonoBehaviour
{
    #region Enums

    public enum WorldFX
    {
        /// <summary>
        /// NONE takes value 0, the default of any unset WorldFX.
        /// </summary>
        NONE,
        /// <summary>
        /// Values count up by declaration order, so inserting or reordering members renumbers those
        /// after them.
        /// </summary>
        Dringrs_Keep_Open_Door,
        Footstep_Dessert,
        Footstep_Dringrs_Keep,
        Footstep_Rock,
        Mpc_Fight_at_Market,
        Treasure,
        Poisoned,
        Join_Party,
        Healing_Point,
        Speech_Bubble_Random_Npc_Dumville_Patrol,
        Leaves_Party,
        Quicksand_Fall,
        Jump_Fall,
        Footstep_Water,
        Wood_Cupboard_Eolunn,
        Footstep_Swamp,
        Footstep_Snow,
        Footstep_Wood,
        Poster_Backer,
        AlterEyeOpen,
        EncounterExclamationMark
    }
    #endregion
}
