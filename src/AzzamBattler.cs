/*
 * Drives the Azzam boss AI. Each BossBehaviour call climbs a ladder of rolled options gated by
 * Act, and BossAiDecision issues the chosen Attack, Magic, Item or SkillUlti command through
 * BattleAICommand. When a choice finds no target or is already used up, it calls back into
 * BossBehaviour with Act raised, so the lower rungs close and the climb ends in LastAct, which
 * attacks or guards. Two self-targeted items can each be used once after BossOnInit, the second
 * only below half health.
 */
using UnityEngine;
using System.Collections.Generic;
using Calberix.battle;
using Calberix.core;
using Calberix;
using System;

public class AzzamBattler : Battler
{
    [Header("AZZAM")]
    BattleAICommand _BattleAICommand;
    Encounter _Encounter;
    /// <summary>
    /// Ladder position within one turn: each rung raises it before deciding and a sent command
    /// resets it to 1, so a retry can pick only rungs above those already tried.
    /// </summary>
    int Act;
    int _BattleTurn;

    bool _CalledOnce1;
    bool _CalledOnce2;
    bool _CalledOnce3;

    public override void BossOnInit()
    {
        Battle.Instance.Controller.waitForCinematic = false;

        _BattleAICommand = Battle.Instance.battleAICommand;
        _Encounter = character as Encounter;

        _CalledOnce1 = false;
        _CalledOnce2 = false;
        _CalledOnce3 = false;

        Act = 1;
    }

    public override bool IsDeadShader()
    {
        return false;
    }

    public override bool IsForceEnd()
    {
        return true;
    }

    public override void BossBehaviour()
    {
        _BattleAICommand.SelectedTargets = new List<Battler>();
        if (TestAI)
        {
            BossAiDecision(TestCase);
        }
        else
        {
            // A ready skill skips the ladder; if its filter finds no target, case 4 goes straight
            // to LastAct.
            if (BossCanSkill)
            {
                BossAiDecision(4);
            }
            else
            {
                // For example, a first roll under 40 moves Act to 2 and tries an attack. If that
                // finds no target, the recursive call skips this rung because Act is 2 and rolls
                // for the Magic rung instead.
                if (RollChance() < 40 && Act <= 1)
                {
                    Act += 1;
                    BossAiDecision(1);
                }
                else if (RollChance() < 40 && Act <= 2)
                {
                    Act += 1;
                    BossAiDecision(2);
                }
                else if (RollChance() < 30 && Act <= 3)
                {
                    Act += 1;
                    BossAiDecision(3);
                }
                else if (RollChance() < 30 && health.Value < health.MaxValue * 0.5f && Act <= 4)
                {
                    Act += 1;
                    BossAiDecision(5);
                }
                else
                {
                    LastAct(_Encounter);
                }
            }
        }
    }
    public void BossAiDecision(int id)
    {
        switch (id)
        {
            case (1):
                _Encounter.ComTypes = CommandTypes.Attack;
                _Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(1);
                    Act = 1;
                }
                else
                {
                    BossBehaviour();
                }
                break;
            case (2):
                _Encounter.ComTypes = CommandTypes.Magic;
                _Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(1);
                    Act = 1;
                }
                else
                {
                    BossBehaviour();
                }
                break;
            case (3):
                _Encounter.ComTypes = CommandTypes.Item;
                _Encounter.attackTarget = AttackTarget.SELF_TARGET;
                // _CalledOnce1 limits this self item to one use; after that the case re-decides
                // with Act already raised.
                if (!_CalledOnce1)
                {
                    _BattleAICommand.SelectedTargets.Add(this);
                    _CalledOnce1 = true;
                    SendCommandTarget(1);
                    Act = 1;
                }
                else
                {
                    BossBehaviour();
                }
                break;
            case (4):
                _Encounter.ComTypes = CommandTypes.SkillUlti;
                SetEncounterSkillTarget(0, _Encounter);
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(0);
                    Act = 1;
                    _BattleTurn = 0;
                }
                else
                {
                    LastAct(_Encounter);
                }
                break;
            case (5):
                _Encounter.ComTypes = CommandTypes.Item;
                _Encounter.attackTarget = AttackTarget.SELF_TARGET;
                // Once the second item has been used, this case falls back to LastAct instead of
                // re-rolling.
                if(!_CalledOnce3)
                {
                    _BattleAICommand.SelectedTargets.Add(this);
                    _CalledOnce3 = true;
                    SendCommandTarget(2);
                    Act = 1;
                }                
                else
                {
                    LastAct(_Encounter);
                }
                break;
            default:
                break;
        }
    }
    void SendCommandTarget(int comValue)
    {
        _BattleTurn += 1;
        _BattleAICommand.SendCommandToTarget(comValue, this);
    }
    /// <summary>
    /// Final fallback: a random-target attack with command 1, or a guard when no party member
    /// passes the filter. It never calls BossBehaviour, so the retry chain stops here.
    /// </summary>
    void LastAct(Encounter encounter)
    {
        _Encounter.ComTypes = CommandTypes.Attack;
        _Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
        _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
        if (_BattleAICommand.SelectedTargets.Count > 0)
        {
            SendCommandTarget(1);
            Act = 1;
        }
        else
        {
            _BattleAICommand.EnemyGuard(this);
        }
    }
    int RollChance()
    {
        int RollChance = CalberixUtility.Random(1, 100);
        return RollChance;
    }
}
