/*
 * Runs a boss battler that shares the field with a second encounter, stored as MamoraTentacle, and
 * places its heal and damage popups at the Head of the encounter whose character ID is "CB-04".
 * BossOnInit must run first: it caches the AI command hub, the encounter, that head anchor and the
 * preview and death camera animators. Each turn, CheckBossOnEachTurn heals the boss while the
 * tentacle is not broken. BossBehaviour then uses an Act counter, health thresholds and a decision
 * count to pick an attack or one of two skills, and BossAiDecision sends it. On death the tentacle
 * is drained and the death camera plays.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Calberix.battle;
using Calberix.core;
using UnityEngine;
using UnityEngine.UI;

public class MamoraBattler : Battler
{
    private BattleAICommand _BattleAICommand;
    /// <summary>
    /// Set with an as cast, so it is null when the character is not an Encounter; every decision
    /// writes its command type and target mode here.
    /// </summary>
    private Encounter _Encounter;

    /// <summary>
    /// Retry counter for BossBehaviour: it is raised before each attempt and reset to 1 once a
    /// command finds targets, so it only passes 3, into LastAct, when attempts keep finding no
    /// targets.
    /// </summary>
    private int Act;

    private Transform DeadCamera;
    public Animator DeadCameraAnimator;

    [Header("MAMORA DOURDI")] private Transform CameraPreview;
    public Animator CameraAnimator;
    public Battler MamoraTentacle;

    private ForbiddenObject _forbiddenObject;
    /// <summary>
    /// Counts BossAiDecision calls, including calls that found no targets; both skills need it
    /// above 5.
    /// </summary>
    private int _BattleTurn;
    /// <summary>
    /// Set at the end of the first CheckBossOnEachTurn, so the tentacle lookup runs only on that
    /// call.
    /// </summary>
    private bool _CalledOnce;

    public override void BossOnInit()
    {
        Calberix.battle.Battle.Instance.Controller.waitForCinematic = true;
        _BattleAICommand = Calberix.battle.Battle.Instance.battleAICommand;
        _Encounter = character as Encounter;
        Act = 1;

        // Find returns null when no encounter has this ID, and the GetComponent call would then
        // throw; every popup and heal particle below is placed at this object's Head.
        _forbiddenObject = Battle.Instance.encounterList.Find(x => x.Character._ID == "CB-04")
            .GetComponent<ForbiddenObject>();

        CameraPreview = ((BattleHelperBoss)_BattleHelper).PreviewAnimation;
        CameraAnimator = CameraPreview.GetComponent<Animator>();

        DeadCamera = ((BattleHelperBoss)_BattleHelper).DeadCinematic;
        DeadCameraAnimator = DeadCamera.GetComponent<Animator>();
    }

    public override void ActivateBattler(bool Active)
    {
    }

    public override bool IsDeadShader()
    {
        return false;
    }

    public override bool SetPreviewAnim()
    {
        return false;
    }

    public override Transform GetPreviewHelper()
    {
        return CameraPreview;
    }

    public override void RecheckState()
    {
        battlerState = stateController.RecheckAnimation(2);
    }

    public override void CheckBossOnEachTurn()
    {
        // Takes the first encounter that is not this one, so with more than two encounters the
        // pick depends on list order.
        if (!_CalledOnce) MamoraTentacle = Battle.Instance.encounterList.Find(x => x != this);

        // The heal only runs from the second call on, once the tentacle reference exists. It needs
        // this boss alive and the tentacle not broken.
        if (_CalledOnce && !MamoraTentacle.MamoraTentacleBreak() && Health.Value > 0)
            PoolingHeal();

        _CalledOnce = true;
    }

    private void PoolingHeal()
    {
        var poolobject = BattlePoolingSystem.Instance.InstantiateAPS("heal_LV1");
        var b_particle = poolobject.GetComponent<BattleParticle>();
        b_particle.Initiate(poolobject, _forbiddenObject.Head, null);
        SetRegen();
    }

    private void SetRegen()
    {
        // Heals 2% of max health, e.g. 20 for a max of 1000; the popup shows the amount floored.
        var healAmount = Health.MaxValue * 2 / 100;
        Health.Increase(healAmount);
        PopUp(Mathf.FloorToInt(healAmount).ToString(), 3, _forbiddenObject.Head.transform, false);
    }

    public override void ReceiveDamage(Damage damage, Battler attacker, bool isSkill, int magicId = 0,
        float trueDamage = 0, bool disableBlockPopup = false)
    {
        // A hit whose damage truncates to 0, e.g. 0.6, counts as blocked and deals nothing;
        // disableBlockPopup only hides the text.
        if ((int)damage.BaseDamage == 0 && !disableBlockPopup)
        {
            PopUp(CalberixBackend.Instance.GetLanguageData("L_Block", true), 2, _forbiddenObject.Head.transform,
                damage.IsCritical);
        }
        else
        {
            HealthHitPopUp(true);

            //GUARD
            if (battlerState == BattlerState.Guard)
                damage.BaseDamage = damage.BaseDamage / 2;

            // Damage reaches the character after the guard halving, e.g. a 100 hit while guarding
            // applies 50, and the popup below shows the same halved value.
            character.ReceiveDamage(damage.BaseDamage);
            // Item on-hit buffs fire only for non-skill hits; skill hits instead reset DamageType
            // to 0.
            if (!isSkill)
                ItemController._Instance.ExecBuffOnHittedAndAttack(this, attacker,
                    Mathf.RoundToInt(damage.BaseDamage),
                    Mathf.RoundToInt(trueDamage), AttackType.Range);
            HealthHitPopUp(false);
            if (isSkill)
                DamageType = 0;

            PopUp(Mathf.RoundToInt(damage.BaseDamage).ToString(), 2, _forbiddenObject.Head.transform,
                damage.IsCritical);
        }

        // Checked after both branches, so analytics are sent on any hit that leaves the boss dead.
        if (Health.IsDead)
            CalberixSharedEvents.AnalyticDamageData(attacker, this, magicId, isSkill, ref a_Dictionary);
    }

    public override void BossBehaviour()
    {
        // A fresh target list on each call keeps targets from a failed attempt from carrying over
        // into a retry.
        _BattleAICommand.SelectedTargets = new List<Battler>();
        if (TestAI)
        {
            BossAiDecision(TestCase);
            return;
        }

        // The roll is tested first, so a roll under 30 on a first attempt attacks even when a
        // skill condition also holds.
        if (RollChance() < 30 && Act <= 1)
        {
            Act++;
            BossAiDecision(1);
        }
        else if (BossCanSkill && Act <= 2 && Health.Value < Health.MaxValue * 0.7f && _BattleTurn > 5)
        {
            // Skill 73218112 needs health under 70% and more than five decisions; with a max of
            // 1000 that means health below 700.
            Act++;
            BossAiDecision(2);
        }
        else if (BossCanSkill && Act <= 3 && Health.Value < Health.MaxValue * 0.4f && _BattleTurn > 5)
        {
            // Whenever this branch's checks pass, the 70% branch's checks pass too except Act <=
            // 2, so this skill is only chosen when Act is exactly 3, after failed attempts.
            Act++;
            BossAiDecision(3);
        }
        else if (Act > 3)
        {
            // Reached only after attempts without targets have pushed Act past 3.
            LastAct(_Encounter);
        }
        else
        {
            // Also taken when Act is 2 or 3 and no skill applies: one more attack attempt.
            Act++;
            BossAiDecision(1);
        }
    }


    private void BossAiDecision(int id)
    {
        switch (id)
        {
            case 1:
                _Encounter.ComTypes = CommandTypes.Attack;
                _Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Calberix.battle.Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(1);
                    // Success resets the counter; with no targets, the else re-enters
                    // BossBehaviour with Act already raised, e.g. 2, then 3, then 4, where LastAct
                    // takes over.
                    Act = 1;
                }
                else BossBehaviour();

                break;
            case 2:
                _Encounter.ComTypes = CommandTypes.SkillUlti;
                SetEncounterSkillTarget(73218112, _Encounter);
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Calberix.battle.Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(73218112);
                    Act = 1;
                }
                else BossBehaviour();

                break;
            case 3:
                _Encounter.ComTypes = CommandTypes.SkillUlti;
                SetEncounterSkillTarget(73218113, _Encounter);
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Calberix.battle.Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(73218113);
                    Act = 1;
                }
                else BossBehaviour();

                break;
        }

        // Runs after any recursive retry returns, so a turn with retries adds several to
        // _BattleTurn.
        _BattleTurn++;
    }

    private void SendCommandTarget(int comValue)
    {
        _BattleAICommand.SendCommandToTarget(comValue, this);
    }

    /// <summary>
    /// Final fallback: one attack attempt, then a guard if there are still no targets, which ends
    /// the retry chain.
    /// </summary>
    private void LastAct(Encounter encounter)
    {
        Act = 1;
        _Encounter.ComTypes = CommandTypes.Attack;
        _Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
        _BattleAICommand.AiBehaviour.FilteringTarget(this, Calberix.battle.Battle.Instance.charList);
        if (_BattleAICommand.SelectedTargets.Count > 0)
        {
            SendCommandTarget(1);
            Act = 1;
        }
        else
            _BattleAICommand.EnemyGuard(this);
    }

    private int RollChance()
    {
        var roll = CalberixUtility.Random(1, 100);
        return roll;
    }


    public override void CheckBossOnDeadCinematic()
    {
        // Needs MamoraTentacle set by an earlier CheckBossOnEachTurn; decreasing by its full max
        // health takes the tentacle down with the boss.
        MamoraTentacle.Health.Decrease(MamoraTentacle.Health.MaxValue);

        EventManager.Instance.TriggerEvent(new CameraDeadCinematic(this, DeadCamera));
        // Cross-fades the death camera into its DEAD_CINEMATIC state with a normalized transition
        // of 0.1.
        DeadCameraAnimator.CrossFade("DEAD_CINEMATIC", 0.1f);
    }
}
