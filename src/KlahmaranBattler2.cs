/*
 * Chooses each turn's action for a boss battler from its health percentage, random rolls, a
 * one-time heal and a one-time debuff that waits for a random number of sent commands.
 * BossBehaviour picks a decision id. BossAiDecision turns that id into a command type and target
 * mode on the shared Encounter, filters targets through the battle's AI command object and sends
 * the command. LastAct covers decisions that end with no target. Every sent command passes through
 * SendCommandTarget, which advances the counter the debuff branch reads. BossOnInit must run
 * before BossBehaviour, since it caches the AI command object, the Encounter and the camera
 * animators.
 */
using System.Collections.Generic;
using Rewired;
using Calberix.battle;
using Calberix.core;
using Spine.Unity;
using UnityEngine;
using System;

public class KlahmaranBattler2 : Battler
{
    [Header("KLAHMARAN 2")]
    private BattleAICommand _BattleAICommand;
    private Encounter _Encounter;
    private int Act;
    private Transform CameraPreview;
    public Animator PreviewCameraAnimator;
    /// <summary>
    /// Counts commands sent through SendCommandTarget, not battle rounds, so a turn that ends in a
    /// guard leaves it unchanged.
    /// </summary>
    private int _BattleTurn;
    
    private bool debuffDone;
    /// <summary>
    /// Number of sent commands after which the one-time debuff becomes eligible; set in BossOnInit.
    /// </summary>
    private int debuffTurn;
    
    private bool healDone;
    
    // Dead cinematic
    private Transform DeadCamera;
    public Animator DeadCameraAnimator;

    /// <summary>
    /// Both camera transforms come from casting _BattleHelper to BattleHelperBoss, so the cast
    /// fails for any other helper type. Each transform needs an Animator for the animator fields to
    /// be non-null.
    /// </summary>
    public override void BossOnInit()
    {
        Battle.Instance.Controller.waitForCinematic = false;
        _BattleAICommand = Battle.Instance.battleAICommand;
        _Encounter = character as Encounter;
        CameraPreview = ((BattleHelperBoss)_BattleHelper).PreviewAnimation;
        PreviewCameraAnimator = CameraPreview.GetComponent<Animator>();

        DeadCamera = ((BattleHelperBoss)_BattleHelper).DeadCinematic;
        DeadCameraAnimator = DeadCamera.GetComponent<Animator>();
        Act = 1;
        Act = 1;
        healDone = false;
        debuffDone = false;
        // UnityEngine.Random.Range with int arguments excludes the upper bound, so the debuff turn
        // is 7 or 8.
        debuffTurn = UnityEngine.Random.Range(7, 9);
    }
    public override Transform GetPreviewHelper()
    {
        return CameraPreview;
    }
    /// <summary>
    /// Forwards the flag to a ParticleTrailDisable on the same object; when that component is
    /// absent the call does nothing.
    /// </summary>
    public override void SetActiveParticle(bool active)
    {
        ParticleTrailDisable particle = GetComponent<ParticleTrailDisable>();
        if (particle)
        {
            particle.SetActiveParticle(active);
        }
    }
    /// <summary>
    /// The branches are checked in priority order: the one-time heal, then skills, then the debuff,
    /// then the health-based attack or magic rolls. An attack or debuff decision that finds no
    /// targets calls back into this method and picks again.
    /// </summary>
    public override void BossBehaviour()
    {
        // A fresh list on each call means a re-entry from BossAiDecision starts target selection
        // from empty instead of keeping the previous attempt's targets.
        _BattleAICommand.SelectedTargets = new List<Battler>();
        if (TestAI)
        {
            BossAiDecision(TestCase);
        }
        else
        {
            // Heal
            if (!healDone && HpPercentage() < 50f)
            {
                // The flag is set before the decision, so the heal runs at most once per battle
                // even though its branch is checked first on every call.
                healDone = true;
                BossAiDecision(1);
            }
            // Skill Group 1
            else if (BossCanSkill && HpPercentage() >= 50f)
            {
                // Above half health a roll below 70 uses skill index 0 and anything else uses
                // skill index 1; below half health the split drops to 50.
                if (RollChance() < 70)
                {
                    BossAiDecision(2);
                }
                else
                {
                    BossAiDecision(3);
                }
            }
            // Skill Group 2
            else if (BossCanSkill && HpPercentage() < 50f)
            {
                if (RollChance() < 50)
                {
                    BossAiDecision(2);
                }
                else
                {
                    BossAiDecision(3);
                }
            }

            // Debuff
            else if (!debuffDone && _BattleTurn >= debuffTurn)
            {
                // Setting the flag before BossAiDecision matters because decision 5 re-enters
                // BossBehaviour when no target is found, and the re-entry then skips this branch
                // instead of looping on it.
                debuffDone = true;
                BossAiDecision(5);
                // The reset follows the send, which has already incremented the counter, so the
                // count restarts at zero. Example: with debuffTurn 8, the eighth sent command
                // makes this branch eligible on the next call, provided no skill branch takes
                // priority first.
                _BattleTurn = 0;
            }
            else if (HpPercentage() >= 50f)
            {
                // A roll below 60 attacks every filtered target; otherwise a second roll is
                // compared with the thresholds below to pick magic decision 6, 7 or 8.
                if (RollChance() < 60)
                {
                    BossAiDecision(4);
                }
                else
                {
                    int randomCalc = RollChance();
                    if (randomCalc < 100)
                    {
                        BossAiDecision(6);
                    }
                    else if (randomCalc < 00)
                    {
                        BossAiDecision(7);
                    }
                    else
                    {
                        BossAiDecision(8);
                    }
                }
            }
            else if (HpPercentage() < 50f)
            {
                if (RollChance() < 60)
                {
                    BossAiDecision(4);
                }
                else
                {
                    int randomCalc = RollChance();
                    if (randomCalc < 100)
                    {
                        BossAiDecision(6);
                    }
                    else if (randomCalc < 00)
                    {
                        BossAiDecision(7);
                    }
                    else
                    {
                        BossAiDecision(8);
                    }
                }
            }
            else
            {
                BossAiDecision(4);
            }
        }
    }

    /// <summary>
    /// Maps a decision id to a command type, a target mode and a command index. Ids 4 and 5 re-enter
    /// BossBehaviour when filtering finds no target. Ids 2, 3 and 6 to 8 drop to LastAct, which ends
    /// in a guard, so they cannot recurse.
    /// </summary>
    private void BossAiDecision(int id)
    {
        switch (id)
        {
            case 1:
                _Encounter.ComTypes = CommandTypes.Item;
                _Encounter.attackTarget = AttackTarget.SELF_TARGET;
                // The self-targeted item skips FilteringTarget and adds the boss directly, so this
                // decision sends a command without any target check.
                _BattleAICommand.SelectedTargets.Add(this);
                SendCommandTarget(1);
                Act = 1;
                break;

            case 2:
                _Encounter.ComTypes = CommandTypes.SkillUlti;
                SetEncounterSkillTarget(0, _Encounter);
                // SelectedTargets is read right after FilteringTarget to tell whether any target
                // survived; an empty list sends the decision to its fallback.
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(0);
                    Act = 1;
                }
                else
                {
                    LastAct(_Encounter);
                }
                break;

            case 3:
                _Encounter.ComTypes = CommandTypes.SkillUlti;
                SetEncounterSkillTarget(1, _Encounter);
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(1);
                    Act = 1;
                }
                else
                {
                    LastAct(_Encounter);
                }
                break;

            case 4:
                _Encounter.ComTypes = CommandTypes.Attack;
                _Encounter.attackTarget = AttackTarget.ALL_TARGET;
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(1);
                    Act = 1;
                }
                else
                {
                    // Re-entry reruns the whole priority order with fresh rolls, so the retry may
                    // land on a different branch from this one.
                    BossBehaviour();
                }
                break;

            case 5:
                _Encounter.ComTypes = CommandTypes.Item;
                _Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(2);
                    Act = 1;
                }
                else
                {
                    BossBehaviour();
                }
                break;

            case 6:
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
                    LastAct(_Encounter);
                }
                break;

            case 7:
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
                    LastAct(_Encounter);
                }
                break;

            case 8:
                _Encounter.ComTypes = CommandTypes.Magic;
                _Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(3);
                    Act = 1;
                }
                else
                {
                    LastAct(_Encounter);
                }
                break;
        }
    }

    /// <summary>
    /// Increments the counter before handing comValue, the command index chosen by the decision, to
    /// SendCommandToTarget.
    /// </summary>
    private void SendCommandTarget(int comValue)
    {
        _BattleTurn++;
        _BattleAICommand.SendCommandToTarget(comValue, this);
    }

    /// <summary>
    /// Fallback when magic or a skill has no target: attack all filtered targets, or guard if none remain. The
    /// boss therefore always issues an action.
    /// </summary>
    private void LastAct(Encounter encounter)
    {
        Act = 1;
        _Encounter.ComTypes = CommandTypes.Attack;
        _Encounter.attackTarget = AttackTarget.ALL_TARGET;
        _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
        if (_BattleAICommand.SelectedTargets.Count > 0)
        {
            SendCommandTarget(1);
            Act = 1;
        }
        else
        {
            // A guard goes straight to EnemyGuard and skips SendCommandTarget, so it does not
            // count toward the debuff turn.
            _BattleAICommand.EnemyGuard(this);
        }
    }

    /// <summary>
    /// Returns CalberixUtility.Random(1, 100). Every branch compares this value with fixed
    /// thresholds, so each branch's odds follow from where its threshold sits in that range.
    /// </summary>
    private int RollChance()
    {
        var chanceCalc = CalberixUtility.Random(1, 100);
        return chanceCalc;
    }

    /// <summary>
    /// Raises the dead-camera event with the cached DeadCamera transform, then cross-fades its
    /// animator into the DEAD_CINEMATIC state with a 0.1 transition.
    /// </summary>
    public override void CheckBossOnDeadCinematic()
    {
        EventManager.Instance.TriggerEvent(new CameraDeadCinematic(this, DeadCamera));
        DeadCameraAnimator.CrossFade("DEAD_CINEMATIC", 0.1f);
    }
}
