using System;
using System.Collections.Generic;
using Calberix.core;
using Calberix.battle;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Analytics;

/// <summary>Script class for Uwil that inherits <see cref="Battler"/>. Override various behavior of battler for Uwil Boss</summary>
public class UwilBattler : Battler
{
    [HeaderAttribute("UWIL BATTLER")]
    private BattleAICommand _BattleAICommand;
    private Encounter _Encounter;
    private int Act;
    private Transform CameraPreview;
    public Animator PreviewCameraAnimator;
    private int _BattleTurn;

    private Transform DeadCamera;
    public Animator DeadCameraAnimator;

    private bool _CalledOnce;

    private bool firstTurn;
    private int meditationTurn;
    private int spiritualDestructionTurn;

    [SerializeField]
    private bool TestMagicDecision;
    [SerializeField]
    private int MagicIndexTest;

    /// <summary>To set the shading not go dead</summary>
    public override bool IsDeadShader() { return false; }

    /// <summary>To set up Uwil behaviour when the battle and spawn process just done</summary>
    public override void BossOnInit()
    {
        Battle.Instance.Controller.waitForCinematic = true;
        _BattleAICommand = Battle.Instance.battleAICommand;
        _Encounter = character as Encounter;
        CameraPreview = ((BattleHelperBoss)_BattleHelper).PreviewAnimation;
        PreviewCameraAnimator = CameraPreview.GetComponent<Animator>();
        DeadCamera = ((BattleHelperBoss)_BattleHelper).DeadCinematic;
        DeadCameraAnimator = DeadCamera.GetComponent<Animator>();
        _CalledOnce = false;
        Act = 1;
        firstTurn = true;
        meditationTurn = 0;
        spiritualDestructionTurn = 0;

        // Integer division leaves 0 here unless health.Value and MaxValue are floating types; the
        // RTPC expects a 0–100 value.
        var hpPercentage = (health.Value / health.MaxValue) * 100;
        WwiseManager.Instance.SetSoundBeggarUwilRTPCValue(hpPercentage);
    }

    /// <summary>Uwil's cinematic preview to display</summary>
    public override Transform GetPreviewHelper() { return CameraPreview; }

    /// <summary>To set up Uwil behavior attack skill</summary>
    public override void SkillOffenseAttack(Battler target, int indexSkill)
    {
        if (indexSkill == 0)
        {
            var skill = character.GetOffensiveSkillByIndex(indexSkill);
            a_Dictionary["attackertype"] = ((int)BattlerType == 0) ? "Player" : "Enemy";
            a_Dictionary["attackerid"] = this.Character._ID;
            a_Dictionary["arcanaid"] = skill.IdSkill;
            a_Dictionary["targetto"] = "Player";
            Analytics.CustomEvent("Arcana Offense", a_Dictionary);

            // Skill 0 ignores the passed target and hits every living party member; dead members
            // get no debuffs and no popup.
            for (int i = 0; i < Battle.Instance.charList.Count; i++)
            {
                if (!Battle.Instance.charList[i].Health.IsDead)
                {
                    for (int j = 0; j < skill.BuffsChance.Count; j++)
                    {
                        ItemController._Instance.SetMagicSkillDebuff(Battle.Instance.charList[i], skill.BuffsChance[j].BuffEffect, skill.BuffsChance[j].Chance);
                    }

                    Battle.Instance.charList[i].ItemEvent = BuffEvent.ON_HITTED;
                    Battle.Instance.charList[i].OnHitShader();
                    // The damage shown is everything above 1 HP, so a target at 1 HP shows 0 and a
                    // target at 300 shows 299.
                    var damage = (int)Battle.Instance.charList[i].Health.Value - 1;

                    // Offense skill 0 never kills: every living party member is set to exactly 1
                    // HP, whatever its defense.
                    Battle.Instance.charList[i].Health.ChangeCurrentValue(1);
                    Battle.Instance.charList[i].Character.ReceiveDamage(0);
                    Battle.Instance.charList[i].HealthHitPopUp(false);
                    // Each hit target's gauge is emptied, by both the gauge update and the field
                    // reset.
                    Battle.Instance.charList[i].UpdateGauge(-100);
                    Battle.Instance.charList[i].GaugeCharge = 0;
                    PopUp(damage.ToString(), 2, false);
                }
            }
        }
        else
        {
            base.SkillOffenseAttack(target, indexSkill);
        }
    }

    public override void ReceiveDamage(Damage damage, Battler attacker, bool isSkill, int magicId = 0, float trueDamage = 0, bool disableBlockPopup = false)
    {
        // The RTPC is refreshed after the base damage is applied, so the music tracks the health
        // left after this hit.
        base.ReceiveDamage(damage, attacker, isSkill, magicId, trueDamage, disableBlockPopup);
        var hpPercentage = (health.Value / health.MaxValue) * 100;
        WwiseManager.Instance.SetSoundBeggarUwilRTPCValue(hpPercentage);
    }


    /// <summary>Uwil's cinematic behavior to set up when it is the first time Uwil want to perform attack on player's turn</summary>
    public override void BossBehaviour()
    {

        // The target list is rebuilt every decision; each branch below fills it through
        // FilteringTarget.
        _BattleAICommand.SelectedTargets = new List<Battler>();
        if (TestAI)
        {
            BossAiDecision(TestCase);
        }
        else if (TestMagicDecision)
        {
            BossMagicDecision(MagicIndexTest);
        }
        else if (firstTurn || EachHpReduced(0, 15))
        {
            firstTurn = false;
            BossMagicDecision(1);
        }
        else if (meditationTurn >= 15)
        {
            meditationTurn = 0;
            BossAiDecision(5);
        }
        else if (spiritualDestructionTurn >= 20)
        {
            spiritualDestructionTurn = 0;
            BossAiDecision(2);
        }
        else if (BossCanSkill)
        {
            if (HpPercentage() >= 50)
            {
                // RollChance gives 1–100, so "> 70" is a 30% chance of decision 3 above half
                // health; below half it becomes 50%.
                if (RollChance() > 70)
                {
                    BossAiDecision(3);
                }
                else
                {
                    BossAiDecision(4);
                }
            }
            else
            {
                if (RollChance() > 50)
                {
                    BossAiDecision(3);
                }
                else
                {
                    BossAiDecision(4);
                }
            }
        }
        else
        {
            if (HpPercentage() >= 50)
            {
                // "> 60" gives a 40% basic attack in every health band; the other 60% go to the
                // weighted magic pick.
                if (RollChance() > 60)
                {
                    BossAiDecision(1);
                }
                else
                {
                    var _rngCandidates = new RngCandidates();
                    _rngCandidates.Add(new RngCandidate(2, 30)); //trueshot
                    _rngCandidates.Add(new RngCandidate(3, 30)); //snowflake
                    _rngCandidates.Add(new RngCandidate(4, 30)); //ice strike
                    _rngCandidates.Add(new RngCandidate(5, 10)); //holy light
                    // Execute(1) returns one id drawn by weight; in this band the weights
                    // 30/30/30/10 give holy light 10%.
                    var decision = _rngCandidates.Execute(1);

                    BossMagicDecision((int)decision[0]);
                }
            }
            else if (HpPercentage() < 50 && HpPercentage() >= 30)
            {
                if (RollChance() > 60)
                {
                    BossAiDecision(1);
                }
                else
                {
                    var _rngCandidates = new RngCandidates();
                    _rngCandidates.Add(new RngCandidate(2, 10)); //trueshot
                    _rngCandidates.Add(new RngCandidate(3, 10)); //snowflake
                    _rngCandidates.Add(new RngCandidate(4, 20)); //ice strike
                    _rngCandidates.Add(new RngCandidate(5, 30)); //holy light
                    _rngCandidates.Add(new RngCandidate(6, 10)); //casting
                    var decision = _rngCandidates.Execute(1);

                    BossMagicDecision((int)decision[0]);
                }
            }
            else if (HpPercentage() < 30)
            {
                if (RollChance() > 60)
                {
                    BossAiDecision(1);
                }
                else
                {
                    var _rngCandidates = new RngCandidates();
                    _rngCandidates.Add(new RngCandidate(2, 12)); //trueshot
                    _rngCandidates.Add(new RngCandidate(3, 12)); //snowflake
                    _rngCandidates.Add(new RngCandidate(4, 11)); //ice strike
                    _rngCandidates.Add(new RngCandidate(5, 10)); //holy light
                    _rngCandidates.Add(new RngCandidate(6, 15)); //casting
                    _rngCandidates.Add(new RngCandidate(7, 20)); //transcendental force
                    _rngCandidates.Add(new RngCandidate(8, 20)); //sacred cradle
                    var decision = _rngCandidates.Execute(1);

                    BossMagicDecision((int)decision[0]);
                }
            }
        }
    }

    /// <summary> To give go to Uwil next behaviour too perform</summary>
    /// <param name="id"> The integer 'decision' chosen at RngCandidate for AI Decision </param>
    private void BossAiDecision(int id)
    {
        switch (id)
        {
            // Attack
            case 1:
                _Encounter.ComTypes = CommandTypes.Attack; //set the command type of boss as attack command
                _Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList); //find and filter the boss attack target

                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(1);
                    Act = 1;
                }
                else
                {
                    // With no valid target this recurses into BossBehaviour; if no target can ever
                    // be found the recursion does not end.
                    BossBehaviour();
                }
                break;

            // Spiritual Destruction
            case 2:
                _Encounter.ComTypes = CommandTypes.SkillUlti; //set the command type of boss as ultimate command
                SetEncounterSkillTarget(0, _Encounter); //to setup / spawn skill targetter where boss attack will occur
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList); //find and filter the boss ultimate target

                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(0);
                    Act = 1;
                    // Ultimates reset _BattleTurn after SendCommandTarget has raised it, so it
                    // counts from 0 again.
                    _BattleTurn = 0;
                }
                else
                {
                    BossBehaviour();
                }
                break;

            // Sacred Cradle
            case 3:
                _Encounter.ComTypes = CommandTypes.SkillUlti; //set the command type of boss as ultimate command
                SetEncounterSkillTarget(1, _Encounter); //to setup / spawn skill targetter where boss attack will occur
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList); //find and filter the boss ultimate target

                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(1);
                    Act = 1;
                    _BattleTurn = 0;
                }
                else
                {
                    _BattleAICommand.EnemyGuard(this);
                }
                break;

            // Holy Light
            case 4:
                _Encounter.ComTypes = CommandTypes.SkillUlti; //set the command type of boss as ultimate command
                SetEncounterSkillTarget(2, _Encounter); //to setup / spawn skill targetter where boss attack will occur
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList); //find and filter the boss ultimate target

                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(2);
                    Act = 1;
                    _BattleTurn = 0;
                }
                else
                {
                    _BattleAICommand.EnemyGuard(this);
                }
                break;

            // Meditation
            case 5:
                _Encounter.ComTypes = CommandTypes.Item; //set the command type of boss as item command
                _Encounter.attackTarget = AttackTarget.SELF_TARGET;
                // Meditation targets the boss itself, so no filtering is done and it cannot fall
                // back to recursion.
                _BattleAICommand.SelectedTargets.Add(this);
                SendCommandTarget(1);
                Act = 1;

                break;
        }
    }

    private void BossMagicDecision(int value)
    {
        _Encounter.ComTypes = CommandTypes.Magic; //set the command type of boss as magic command
        _Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
        _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList); //find and filter the boss magic target

        if (_BattleAICommand.SelectedTargets.Count > 0)
        {
            SendCommandTarget(value);
            Act = 1;
        }
        else
        {
            BossBehaviour();
        }
    }

    private void SendCommandTarget(int comValue)
    {
        // Every sent command advances all three counters, including the command that resets one of
        // them.
        _BattleTurn++;
        meditationTurn++;
        spiritualDestructionTurn++;
        _BattleAICommand.SendCommandToTarget(comValue, this); //to send the boss behaviour command to target
    }

    /// <summary> To roll the boss action chance</summary>
    /// <returns> The decision / percent chance of boss attack action </returns>
    private int RollChance()
    {
        // Both ends are taken as inclusive here; the thresholds above read the roll as a
        // percentage.
        var decision = CalberixUtility.Random(1, 100);
        return decision;
    }

    public override void CheckBossOnDeadCinematic()
    {
        // The event goes out before the crossfade so the dead camera is known to listeners when
        // the animation starts.
        EventManager.Instance.TriggerEvent(new CameraDeadCinematic(this, DeadCamera)); // Event when boss dead during player attack

        DeadCameraAnimator.CrossFade("DEAD_CINEMATIC", 0.1f);
    }
}
