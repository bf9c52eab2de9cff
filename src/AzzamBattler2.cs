/*
 * Runs a shorter Azzam AI with no BossCanSkill check. BossBehaviour climbs an Act-gated ladder of
 * attack, magic and a single SkillUlti below half health, and BossAiDecision sends the chosen
 * command or calls back into BossBehaviour when no target is found. Act rises with each rung, so
 * retries move only upward and end in LastAct, which attacks or guards.
 */
using UnityEngine;
using System.Collections.Generic;
using Calberix.battle;
using Calberix.core;
using Calberix;
using System;

public class AzzamBattler2 : Battler
{
    [Header("AZZAM")]
    BattleAICommand _BattleAICommand;
    Encounter _Encounter;
    /// <summary>
    /// Ladder position for the current turn; it is 1 at rest and returns to 1 after each sent
    /// command.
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

    public override void BossBehaviour()
    {
        _BattleAICommand.SelectedTargets = new List<Battler>();
        if (TestAI)
        {
            BossAiDecision(TestCase);
        }
        else
        {
                // Each rung rolls again: a first roll of 70 skips the attack, and a fresh roll
                // under 40 then picks magic, raising Act to 2.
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
                else if (health.Value < health.MaxValue * 0.5f && Act <= 3 && !_CalledOnce1)
                {
                    Act += 1;
                    _CalledOnce1 = true;
                    BossAiDecision(3);
                }
                else
                {
                    LastAct(_Encounter);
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
                _Encounter.ComTypes = CommandTypes.SkillUlti;
                SetEncounterSkillTarget(0, _Encounter);
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    // The skill goes out as command 0, unlike the attack and magic cases, which
                    // send 1.
                    SendCommandTarget(0);
                    Act = 1;
                    _BattleTurn = 0;
                }
                else
                {
                    BossBehaviour();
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
    /// Ends the chain: attacks a random party member with command 1, or guards if none passes the
    /// filter.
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
