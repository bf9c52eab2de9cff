/*
 * Drives a boss battler that opens with a self buff, repeats it every eight or nine sent commands,
 * and otherwise picks skills, magic or a plain attack from its health percentage and random rolls.
 * BossBehaviour chooses a decision id. BossAiDecision sets the command type and target mode on the
 * shared Encounter and sends the command, and most of its cases re-enter BossBehaviour when no
 * target is found. SendCommandTarget counts sent commands in _BattleTurn, which the buff branch
 * compares with buffTurn. ReceiveDamage applies hits to the character and, for non-skill hits,
 * places a buff from the backend dictionary on the attacker.
 */
using System.Collections.Generic;
using Rewired;
using Calberix.battle;
using Calberix.core;
using Spine.Unity;
using UnityEngine;
using System;

public class LuciaBattler : Battler
{
    [Header("LUCIA")]
    private BattleAICommand _BattleAICommand;
    private Encounter _Encounter;
    private int Act;
    private Transform CameraPreview;
    public Animator PreviewCameraAnimator;
    /// <summary>
    /// Counts commands sent through SendCommandTarget; the buff branch resets it to zero just
    /// before it sends.
    /// </summary>
    private int _BattleTurn;
    private bool _CalledOnce;
    // Dead cinematic
    private Transform DeadCamera;
    public Animator DeadCameraAnimator;

    // Act 2
    private int buffDuration;
    /// <summary>
    /// Starts false, so the very first BossBehaviour call takes the buff branch ahead of every
    /// other choice.
    /// </summary>
    private bool buffFirst;
    private int buffTurn;

    public override bool IsDeadShader()
    {
        return false;
    }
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
        _CalledOnce = false;
        buffDuration = 0;
        // Integer Random.Range excludes its upper bound, so buffTurn is 8 or 9.
        buffTurn = UnityEngine.Random.Range(8, 10);
    }
    public override Transform GetPreviewHelper()
    {
        return CameraPreview;
    }
    public override void CheckBossOnEachTurn()
    {
        // buffDuration holds the turns left on the timed buff from decision 8. It is set to 4 when
        // that buff is sent and counted down here by one per turn, never below zero, so 4 reaches
        // 0 after four turns.
        if (buffDuration > 0)
        {
            buffDuration--;
        }
        else
        {
            buffDuration = 0;
        }
    }

    public override void ReceiveDamage(Damage damage, Battler attacker, bool isSkill, int magicId = 0, float trueDamage = 0, bool disableBlockPopup = false)
    {
        // The cast truncates, so any base damage below 1, such as 0.6, counts as a block: health
        // is untouched and only the block popup shows, unless disableBlockPopup is set.
        if ((int)damage.BaseDamage == 0)
        {
            if (!disableBlockPopup)
            {
                PopUp(CalberixBackend.Instance.GetLanguageData("L_Block", true), 2, damage.IsCritical);
            }
        }
        else
        {
            HealthHitPopUp(true);

            if (battlerState == BattlerState.Guard)
            {
                // Guarding halves the damage before it reaches the character, so an 80 hit becomes
                // 40, and the popup below shows the halved value.
                damage.BaseDamage = damage.BaseDamage / 2f;
            }
            character.ReceiveDamage(damage.BaseDamage);

            // Only non-skill hits put a buff on the attacker: dictionary entry 6 when magicId is
            // 0, and entry 2 for any magic id.
            if (!isSkill)
            {
                // Get Attacked
                if (magicId == 0)
                {
                    ItemController._Instance.SendTargetBuffDebuff(attacker, Buff.Copy(CalberixBackend.Instance.BuffDictionary[6]), true);
                }
                else
                {
                    ItemController._Instance.SendTargetBuffDebuff(attacker, Buff.Copy(CalberixBackend.Instance.BuffDictionary[2]), true);
                }
            }

            // Item Check
            // Weapon Check
            if (!isSkill)
            {
                // Damage and true damage are rounded to whole numbers here; trueDamage is passed
                // as received, without the guard halving.
                ItemController._Instance.ExecBuffOnHittedAndAttack(this, attacker, Mathf.RoundToInt(damage.BaseDamage), Mathf.RoundToInt(trueDamage), AttackType.Range);
            }


            HealthHitPopUp(false);

            if (isSkill)
            {
                // For skill hits DamageType is cleared to 0 before the damage popup.
                DamageType = 0;
            }

            PopUp(Mathf.RoundToInt(damage.BaseDamage).ToString(), 2, damage.IsCritical);
        }

        // Analytics are sent whenever health reports dead after this hit, including a hit that was
        // counted as a block.
        if (health.IsDead)
        {
            CalberixSharedEvents.AnalyticDamageData(attacker, this, magicId, isSkill, ref a_Dictionary);
        }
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
            // The buff wins over skills whenever _BattleTurn has reached buffTurn. Trace: the
            // reset sets 0, the buff's own send raises it to 1, and seven more sent commands make
            // it 8. With buffTurn 8, the eighth decision after the buff is the buff again, if none
            // of them ended in a guard.
            if (!buffFirst || buffTurn <= _BattleTurn)
            {
                buffFirst = true;
                _BattleTurn = 0;
                BossAiDecision(5);
            }
            else if (BossCanSkill && HpPercentage() >= 50f)
            {
                // Above half health a roll below 70 uses skill index 0 through decision 1,
                // otherwise skill index 1; below half health the split is 50.
                if (RollChance() < 70)
                {
                    BossAiDecision(1);
                }
                else
                {
                    BossAiDecision(2);
                }
            }
            else if (BossCanSkill && HpPercentage() < 50f)
            {
                if (RollChance() < 50)
                {
                    BossAiDecision(1);
                }
                else
                {
                    BossAiDecision(2);
                }
            }

            else if (HpPercentage() >= 50f)
            {
                // Above half health, roughly 40% of turns fall back to a plain attack. Of the
                // rest, a second roll below 15 casts magic command 1, below 40 magic command 2 or
                // 4, and otherwise magic command 3.
                if (RollChance() < 40)
                {
                    LastAct(_Encounter);
                }
                else
                {
                    int randomCalc = RollChance();
                    if (randomCalc < 15)
                    {
                        BossAiDecision(3);
                    }
                    else if (randomCalc < 40)
                    {
                        if (RollChance() < 50)
                        {
                            BossAiDecision(4);
                        }
                        else
                        {
                            BossAiDecision(7);
                        }
                    }
                    else
                    {
                        BossAiDecision(6);
                    }
                }
            }
            else if (HpPercentage() < 50f)
            {
                // Below half health a roll below 30 attacks. Otherwise a second roll picks magic
                // decisions 3, 4, 6 and 7 in bands that start at 0, 25, 50 and 75.
                if (RollChance() < 30)
                {
                    LastAct(_Encounter);
                }
                else
                {
                    int randomCalc = RollChance();
                    if (randomCalc < 25)
                    {
                        BossAiDecision(3);
                    }
                    else if (randomCalc >= 25 && randomCalc < 50)
                    {
                        BossAiDecision(4);
                    }
                    else if (randomCalc >= 50 && randomCalc < 75)
                    {
                        BossAiDecision(6);
                    }
                    else
                    {
                        BossAiDecision(7);
                    }
                }
            }

        }
    }

    private void BossAiDecision(int id)
    {
        switch (id)
        {
            case 1:
                _Encounter.ComTypes = CommandTypes.SkillUlti;
                SetEncounterSkillTarget(0, _Encounter);
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(0);
                    Act = 1;
                    _CalledOnce = true;
                }
                else
                {
                    // A failed skill 0 retries the whole decision with fresh rolls instead of
                    // falling back to an attack, unlike skill index 1 below.
                    BossBehaviour();
                }
                break;

            case 2:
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

            case 3:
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

            case 4:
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
                    BossBehaviour();
                }
                break;

            case 5:
                // Buff
                _Encounter.ComTypes = CommandTypes.Item;
                _Encounter.attackTarget = AttackTarget.SELF_TARGET;
                // The as casts yield null unless item 1 is a ConsumableMagic, and reading Buff
                // then throws. The boss is added as its own target without filtering, so this
                // decision sends without a target check.
                var selfBuffItem = GetItem(1) as Consumable;
                var selfBuff = (selfBuffItem as ConsumableMagic).Buff;
                _BattleAICommand.SelectedTargets.Add(this);
                SendCommandTarget(1);
                Act = 1;
                break;

            case 6:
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
                    BossBehaviour();
                }
                break;

            case 7:
                _Encounter.ComTypes = CommandTypes.Magic;
                _Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(4);
                    Act = 1;
                }
                else
                {
                    BossBehaviour();
                }
                break;

            case 8:
                _Encounter.ComTypes = CommandTypes.Item;
                _Encounter.attackTarget = AttackTarget.SELF_TARGET;
                var timedBuffItem = GetItem(2) as Consumable;
                var timedBuff = (timedBuffItem as ConsumableMagic).Buff;
                // The timed buff is sent only while the boss doesn't already have it; otherwise
                // the decision is rerun through BossBehaviour.
                if (!ItemController._Instance.CheckExistedBuff(this, timedBuff))
                {
                    _BattleAICommand.SelectedTargets.Add(this);
                    SendCommandTarget(2);
                    Act = 1;
                    // Starts the countdown that CheckBossOnEachTurn decrements.
                    buffDuration = 4;
                }
                else
                {
                    BossBehaviour();
                }
                break;

        }
    }

    /// <summary>
    /// Increments _BattleTurn before sending comValue, so only commands that are actually sent move
    /// the buff schedule; guards from LastAct do not.
    /// </summary>
    private void SendCommandTarget(int comValue)
    {
        _BattleTurn++;
        _BattleAICommand.SendCommandToTarget(comValue, this);
    }

    /// <summary>
    /// Attacks a random filtered target, or guards when filtering leaves none, so this path ends
    /// without re-entering BossBehaviour.
    /// </summary>
    private void LastAct(Encounter encounter)
    {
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

    /// <summary>
    /// Returns CalberixUtility.Random(1, 100), the value each branch compares with its thresholds.
    /// </summary>
    private int RollChance()
    {
        var chanceCalc = CalberixUtility.Random(1, 100);
        return chanceCalc;
    }

    public override void CheckBossOnDeadCinematic()
    {
    }
}
