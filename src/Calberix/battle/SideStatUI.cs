/*
 * A global gauge kind for attack, magic and guard tiers, and the buff state a battle starts with.
 */
using DG.Tweening;
using Calberix.core;
using UnityEngine;
using UnityEngine.UI;

public enum GaugeType
{
    BaseAttack,
    GoodAttack,
    PerfectAttack,
    BaseMagic,
    GoodMagic,
    PerfectMagic,
    Guard
}

namespace Calberix.battle
{
    public enum InitBuff
    {
        Normal, EnemyParalyzed, CharacterParalyzed
    }
}
