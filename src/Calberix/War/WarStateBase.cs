/*
 * Declares the global list of war flow states, the commands a unit can pick, and a serializable
 * pair linking a state enum to its WarState. Unity serializes enum fields as integers, so
 * inserting a state before others shifts the values stored in saved pairs.
 */
using Calberix.core;
using System;

public enum WarStateEnum
{
    Opening, 
    Preparation, 
    Deployment, 
    ConfirmPreparation, 
    Roaming,
    Rotation,
    WarStart, 
    Command,
    ChooseAttack,
    ChooseMove,
    CommandMoveAnimation,
    Battle,
    CheckChracterDead,
    Defend,
    ChooseArcana,
    ArcanaExecute,
    WarEnd,
    CheckDetail,
    WarSpecialEvent,
    CheckTurn
}

namespace Calberix.War
{
    public enum WarCommand
    {
        Move, Attack, Arcana, Defend, EndTurn, None
    }

    [System.Serializable]
    public struct WarStateEnumPair
    {
        public WarStateEnum StateEnum;
        public WarState State;
    }
}
