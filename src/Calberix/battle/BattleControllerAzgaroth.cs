/*
 * Battle controller for the Azgaroth fight that adds two phases to the base loop: ErisCharge after
 * command entry and ErisAttack after each battle phase. ErisCharge starts Eris's charge and moves
 * on to NonBattleCommand when ChargeFinish fires. ErisAttack lets Eris attack when her energy bar
 * is at least 100, then regenerates speed through the turn controller. The shared
 * speedRegenStarted flag stops the handler from starting either step again and is cleared only
 * when the next battle phase ends.
 */
using RAIN.Action;
using RAIN.Core;
using UnityEngine;

namespace Calberix.battle
{
    public class BattleControllerAzgaroth : BattleController
    {
        public Transform ErisPosition;

        public ErisFinalBattler ErisBattler;

        private bool speedRegenStarted;

        public override void initBattle()
        {
            base.initBattle();

            // Eris uses the base controller's battleInput and the first timed-hit popup, so
            // Battle.Instance.TimedHits needs at least one entry.
            ErisBattler.Init();
            ErisBattler.TimeHit.battleInput = battleInput;
            ErisBattler.TimeHit.PopUp = Battle.Instance.TimedHits [0].PopUp;
        }

        protected override void phaseSwitcher()
        {
            switch ( phase )
            {
                case BattlePhase.Init:
                    initPhaseHandler ();
                    break;
                case BattlePhase.Command:
                    commandPhaseHandler ();
                    break;
                case BattlePhase.NonBattleCommand:
                    nonBattleHandler ();
                    break;
                case BattlePhase.AICommand:
                    AICommandHandler ();
                    break;
                case BattlePhase.Battle:
                    battlePhaseHandler ();
                    break;
                case BattlePhase.EndWin:
                    endPhaseHandler ();
                    break;
                case BattlePhase.EndLose:
                    endPhaseHandler ();
                    break;
                case BattlePhase.ForceEnd:
                    endPhaseHandler ();
                    break;
                case BattlePhase.PreviewEncounter:
                    // PreviewEncounter only switches to Init; Init's handler runs on the next
                    // pass.
                    phase = BattlePhase.Init;
                    break;
                case BattlePhase.TutorialBattle:
                    tutorialHandler ();
                    break;
                case BattlePhase.ErisCharge:
                    ErisChargeHandler();
                    break;
                case BattlePhase.ErisAttack:
                    ErisAttackHandler ();
                    break;
            }
        }

        protected override void EndEntercommand()
        {
            commandControl.hideAll();
            commandControl.DisabledInfo();
            // Command entry leads to Eris's charge instead of the base flow; the charge then hands
            // over to NonBattleCommand.
            phase = BattlePhase.ErisCharge;
        }

        protected override void EndBattlePhase()
        {
            // Clearing the flag before entering ErisAttack lets the handler run its
            // attack-or-regenerate step once for this round.
            speedRegenStarted = false;
            phase = BattlePhase.ErisAttack;
        }

        private void ErisChargeHandler()
        {
            // A charge starts only when Eris reports none in progress; each start adds one
            // ChargeFinish handler, which ErisChargeFinish removes.
            if ( !ErisBattler.OnCharge )
            {
                ErisBattler.ChargeFinish += ErisChargeFinish;
                ErisBattler.AttackTimedHit ();
            }
        }

        private void ErisChargeFinish()
        {
            // Unsubscribing before the phase change keeps a later charge from calling this handler
            // more than once.
            ErisBattler.ChargeFinish -= ErisChargeFinish;
            phase = BattlePhase.NonBattleCommand;
        }

        public void ErisAttackHandler()
        {
            if ( !ErisBattler.OnAttack && !speedRegenStarted )
            {
                // e.g. an energy value of 100 triggers the attack, while 99.5 goes straight to
                // speed regeneration without attacking.
                if ( ErisBattler.EnergyBar.Value >= 100f )
                {
                    ErisBattler.AttackFinish += ErisAttackFinish;
                    ErisBattler.AttackAzgaroth ();
                }
                else
                {
                    speedRegenStarted = true;
                    turnController.regenerateSpeed ( battlerList );
                    turnController.onDone += reInitSpeed;
                }
            }
        }

        public void ErisAttackFinish()
        {
            ErisBattler.AttackFinish -= ErisAttackFinish;
            // Setting the flag here keeps ErisAttackHandler from starting another attack or
            // regeneration until EndBattlePhase clears it.
            speedRegenStarted = true;
            turnController.regenerateSpeed ( battlerList );
            turnController.onDone += reInitSpeed;
        }
    }
}
