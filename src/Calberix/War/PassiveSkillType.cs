/*
 * Lists the passive skills a war unit can have. Values follow declaration order, from Counter at 0
 * to BrutalInstinct at 18, so inserting a member shifts every later number.
 */
using UnityEngine;

namespace Calberix.War
{
    public enum PassiveSkillType
    {
        Counter,
        APCharge,
        APDrain,
        SPCharge,
        Taunt,
        Evasion,
        CounterHeal,
        Block,
        DefendPlus,
        SpearBarricade,
        Trample,
        Pierce,
        Wayfarer,
        FlankAttackPlus,
        FocusedShot,
        CriticalShot,
        ACRegenPlus,
        AirSupremacy,
        BrutalInstinct
    }
}
