using Calberix.core;
using UnityEngine;

namespace Calberix.battle
{
    /// <summary>
    /// Idle is 0, so an unset battler state reads as Idle.
    /// </summary>
    public enum BattlerState {
        Idle, Move, Attack, Skill, Combo, UseItem,Casting,Magic,Guard,Hit,Dead,Status,Revived,Winning,Channeling,Flee,Preview,Combination
    }

    /// <summary>
    /// Character and Ally are other names the battle code uses for the party's side.
    /// </summary>
    public enum BattlerType
    {
        Player,Enemy,Character = Player,Ally = Player
    }
}
