using UnityEngine;

namespace Calberix.War
{
    /// <summary>
    /// None is 0, the value of an unset effect field.
    /// </summary>
    public enum WarArcanaEffectType
    {
        None,
        Knockback,
        Teleported,
        Burn,
        ACBoost,
        ACCut,
        MoraleBoost,
        ATKDown,
        DEFDown,
        Blind,
        Multihit,
        Paralyze,
        Poison,
        Stun,
        /// <summary>The hit spreads from the target to up to two more grids beyond it.</summary>
        MultiGrid
    }
}
