using UnityEngine;

namespace Calberix.battle
{
    /// <summary>
    /// Same order as Calberix.core.CharacterAttackType, so integer casts keep names aligned.
    /// </summary>
    public enum AttackType
    {
        Melee,
        Range,
        Caster,
        /// <summary>The command panel's name for a melee fighter, who cannot strike past an ally in front.</summary>
        Back = Melee
    }
}
