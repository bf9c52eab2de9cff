/*
 * Minigame kinds, with Fencing as the default value 0.
 */
using UnityEngine;

public enum MiniGameType 
{
    Fencing,
    KniveThrowing,
    Fishing,
    BattleArena,
    BuyThing
}
