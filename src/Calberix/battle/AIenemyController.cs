/*
 * Enums for battle timing: timed hit or defend checks, their graded results, and the phases a
 * battle moves through.
 */
using Calberix.core;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Calberix.battle
{
    public enum TimedType {
        Hit,Def
    }

    public enum TimedHitState
    {
        /// <summary>
        /// None is 0, so an ungraded timed hit defaults to None rather than Miss.
        /// </summary>
        None,Miss,Good,Perfect
    }

    public enum BattlePhase
    {
        Init,
        Command,
        NonBattleCommand,
        AICommand,
        Battle,
        EndWin,
        EndLose,
        WinFare,
        CalculateResult,
        ResultScreen,
        ForceEnd,
        PreviewEncounter,
        TutorialBattle,
        ErisCharge,
        ErisAttack
    }
}
