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
        Caster
    }
}
