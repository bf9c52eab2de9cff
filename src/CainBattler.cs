/*
 * Runs Cain's boss AI. BossBehaviour walks an Act-gated ladder of seven options chosen by rolls,
 * by BossCanSkill and by whether health is above or below half, and BossAiDecision turns the pick
 * into an Attack, SkillUlti, self Item or Magic command. A pick with no target, or an item whose
 * buff Cain already has, calls back into BossBehaviour with Act raised, so the retry moves down
 * the ladder until the seventh rung or LastAct. Attack and MagicAttack run their base versions
 * twice, so each attack or spell command is carried out two times.
 */
using UnityEngine;
using System.Collections.Generic;
using Calberix.battle;
using Calberix.core;
using Calberix;
using System;

public class CainBattler : Battler
{
    [Header("CAIN")]
    BattleAICommand _BattleAICommand;
    Encounter _Encounter;
    /// <summary>
    /// Ladder position within one turn; each rung raises it before deciding, and sending a command
    /// resets it to 1.
    /// </summary>
    int Act;
    Transform CameraPreview;
    public Animator PreviewCameraAnimator;
    int _BattleTurn;
    Transform DeadCamera;
    public Animator DeadCameraAnimator;

    bool first;
    bool second;
    bool third;

    public override bool IsDeadShader()
    {
        return false;
    }

    public override void BossOnInit()
    {
        Battle.Instance.Controller.waitForCinematic = false;

        _BattleAICommand = Battle.Instance.battleAICommand;
        _Encounter = character as Encounter;
        // _BattleHelper must be a BattleHelperBoss; the preview and dead cameras are cached for
        // GetPreviewHelper and CheckBossOnDeadCinematic.
        CameraPreview = ((BattleHelperBoss)_BattleHelper).PreviewAnimation;
        PreviewCameraAnimator = CameraPreview.GetComponent<Animator>();
        DeadCamera = ((BattleHelperBoss)_BattleHelper).DeadCinematic;
        DeadCameraAnimator = DeadCamera.GetComponent<Animator>();
        Act = 1;
    }

    public override Transform GetPreviewHelper(){
        return CameraPreview;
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
            if (RollChance() < 40 && Act <= 1)
            {
                Act += 1;
                BossAiDecision(1);
            }
            else if (BossCanSkill && health.Value >= health.MaxValue * 0.5f && Act <= 2)
            {
                Act += 1;
                BossAiDecision(2);
            }
            else if (BossCanSkill && Act <= 3 && health.Value < health.MaxValue * 0.5f)
            {
                Act += 1;
                BossAiDecision(3);
            }
            else if (Act <= 4 && RollChance() < 40 && health.Value > health.MaxValue * 0.5f)
            {
                Act += 1;
                BossAiDecision(4);
            }
            else if (Act <= 5 && RollChance() < 40 && health.Value < health.MaxValue * 0.5f)
            {
                Act += 1;
                BossAiDecision(5);
            }
            else if (Act <= 6 && RollChance() < 60)
            {
                Act += 1;
                BossAiDecision(6);
            }
            else if (Act <= 7)
            {
                Act += 1;
                BossAiDecision(7);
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
                    BossBehaviour();
                }
                break;
            case (3):
                _Encounter.ComTypes = CommandTypes.SkillUlti;
                // Skill slot 1 is sent as command 1, while slot 0 above is sent as command 0.
                SetEncounterSkillTarget(1, _Encounter);
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(1);
                    Act = 1;
                    _BattleTurn = 0;
                }
                else
                {
                    BossBehaviour();
                }
                break;
            case (4):
                _Encounter.ComTypes = CommandTypes.Item;
                _Encounter.attackTarget = AttackTarget.SELF_TARGET;
                var consumable1 = GetItem(1) as Consumable;
                var buff1 = ((consumable1 as ConsumableMagic).Buff);
                // The item is used only when its buff is not already on Cain; otherwise Cain
                // re-decides from a higher Act.
                if(!ItemController._Instance.CheckExistedBuff(this, buff1))
                {
                    _BattleAICommand.SelectedTargets.Add(this);
                    SendCommandTarget(1);
                    Act = 1;
                }
                else
                {
                    BossBehaviour();
                }
                break;
            case (5):
                _Encounter.ComTypes = CommandTypes.Item;
                _Encounter.attackTarget = AttackTarget.SELF_TARGET;                
                var consumable2 = GetItem(2) as Consumable;
                var buff2 = ((consumable2 as ConsumableMagic).Buff);
                if (!ItemController._Instance.CheckExistedBuff(this, buff2))
                {
                    _BattleAICommand.SelectedTargets.Add(this);
                    SendCommandTarget(2);
                    Act = 1;
                }
                else
                {
                    BossBehaviour();
                }
                break;
            case (6):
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
            case (7):
                _Encounter.ComTypes = CommandTypes.Magic;
                _Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(2);
                    Act = 1;
                }
                else
                {
                    // The final magic rung falls back to LastAct rather than recursing, since no
                    // rung lies above it.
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
    void LastAct(Encounter encounter)
    {
        // Act is reset before the attempt, so even a guard leaves the ladder at its start for the
        // next turn.
        Act = 1;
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
    public override void Attack(Battler target, Battler attacker)
    {
        // Calling the base twice makes one attack command act twice on the same target.
        base.Attack(target, attacker);
        base.Attack(target, attacker);
    }
    public override void MagicAttack(int MagicID, List<Battler> targets)
    {
        // The spell is likewise cast twice on the same target list.
        base.MagicAttack(MagicID, targets);
        base.MagicAttack(MagicID, targets);
    }
    public override void CheckBossOnDeadCinematic()
    {
        // Raises the dead-camera event for Cain and blends the dead camera's Animator into
        // DEAD_CINEMATIC with a 0.1 transition.
        EventManager.Instance.TriggerEvent(new CameraDeadCinematic(this, DeadCamera));
        DeadCameraAnimator.CrossFade("DEAD_CINEMATIC", 0.1f);
    }
}
