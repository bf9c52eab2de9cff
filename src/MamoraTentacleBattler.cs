/*
 * Runs a partner boss battler, stored by the other as its tentacle, which cannot be killed by
 * damage while its partner, MamoraMother, is alive. Each turn, CheckBossOnEachTurn drains it if
 * the mother is dead, or marks it broken once its health falls to half. While broken,
 * BossBehaviour spends turns guarding and then chooses a self-targeted item command that clears
 * the break. While unbroken, it casts its two magics, paced by an Act counter. A lethal hit is
 * turned into a heal of the same size, and MamoraTentacleBreak exposes the broken flag that
 * MamoraBattler reads to pause its regen.
 */
using System.Collections.Generic;
using DG.Tweening;
using Calberix.battle;
using Calberix.core;
using UnityEngine;

public class MamoraTentacleBattler : Battler
{
    private BattleAICommand _BattleAICommand;
    private Encounter _Encounter;
    /// <summary>
    /// Any successful decision resets this to 1 and BossBehaviour then raises it, so after the
    /// first turn it settles at 2.
    /// </summary>
    private int Act;

    private Transform DeadCamera;
    public Animator DeadCameraAnimator;

    [Header("MAMORA DOURDI TENTACLE")] private AnimatorChanger _AnimChange;

    private Transform CameraPreview;
    public Animator CameraAnimator;
    public Battler MamoraMother;
    /// <summary>
    /// Set when health reaches half and cleared when the item command is chosen; MamoraBattler
    /// skips its heal while this is true.
    /// </summary>
    public bool isBreak;
    /// <summary>
    /// Set on the turn the item command is chosen; the next CheckBossOnEachTurn clears it and sets
    /// Channeling instead of breaking again, which gives one turn before a new break.
    /// </summary>
    public bool isAwake;
    private bool _CalledOnce;
    private ForbiddenObject _forbiddenObject;

    /// <summary>
    /// Counts broken turns only, and is reset to 0 on waking.
    /// </summary>
    private int _BattleTurn;

    public List<int> CollectDamage = new List<int>();

    public override void BossOnInit()
    {
        Calberix.battle.Battle.Instance.Controller.waitForCinematic = true;
        _BattleAICommand = Calberix.battle.Battle.Instance.battleAICommand;
        _Encounter = character as Encounter;
        Act = 1;

        _forbiddenObject = GetComponent<ForbiddenObject>();
        _AnimChange = gameObject.GetComponent<AnimatorChanger>();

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

    public override void CheckBossOnEachTurn()
    {
        if (!_CalledOnce)
        {
            // First encounter other than this one; if there is none, the health check below
            // throws.
            MamoraMother = Battle.Instance.encounterList.Find(x => x != this);
            _CalledOnce = true;
        }

        // Mother at 0 health or below: drain this battler's full max health and skip the break
        // logic.
        if (MamoraMother.Health.Value <= 0)
        {
            Health.Decrease(Health.MaxValue);
            return;
        }

        // With a max of 1000, health of 500 or less breaks it unless it woke on the previous turn.
        if (Health.Value <= Health.MaxValue / 2 && !isAwake)
        {
            isBreak = true;
            battlerState = BattlerState.Idle;
        }
        else if (isAwake)
        {
            isAwake = false;
            battlerState = BattlerState.Channeling;
        }
    }

    private void PoolingHeal(float damage)
    {
        var poolobject = BattlePoolingSystem.Instance.InstantiateAPS("heal_LV1");
        var b_particle = poolobject.GetComponent<BattleParticle>();
        b_particle.Initiate(poolobject, HitArea.gameObject, null);
        SetRegen(damage);
    }

    private void SetRegen(float damage)
    {
        // Heals by the full size of the absorbed hit.
        Health.Increase(damage);
        PopUp(Mathf.FloorToInt(damage).ToString(), 3, HitArea, false);
    }

    public override bool MamoraTentacleBreak()
    {
        return isBreak;
    }

    public override void ReceiveDamage(Damage damage, Battler attacker, bool isSkill, int magicId = 0,
        float trueDamage = 0, bool disableBlockPopup = false)
    {
        // Health left after the raw hit, measured before any guard halving: 40 health and a 60 hit
        // gives -20, so it is absorbed even though a guarding tentacle would only take 30.
        var HPDamaged = Health.Value - damage.BaseDamage;


        // A hit that would kill while the mother lives is absorbed: at 50 health an 80 hit heals
        // 80, and the early return also skips the analytics check.
        if (HPDamaged <= 0 && !MamoraMother.Health.IsDead && (int)damage.BaseDamage != 0)
        {
            HealthHitPopUp(true);
            PopUp(CalberixBackend.Instance.GetLanguageData("L_AbsorbDamage", true), 3, false);
            PoolingHeal(damage.BaseDamage);
            HealthHitPopUp(false);
            return;
        }
        else if ((int)damage.BaseDamage == 0)
        {
            // Zero-damage hits leave health alone and only show the block text when it is not
            // disabled.
            if (!disableBlockPopup)
                PopUp(CalberixBackend.Instance.GetLanguageData("L_Block", true), 2, damage.IsCritical);
        }
        else
        {
            HealthHitPopUp(true);
            //GUARD
            if (battlerState == BattlerState.Guard)
                damage.BaseDamage = damage.BaseDamage / 2;

            // Applied after guard halving, so a guarding tentacle takes half.
            character.ReceiveDamage(damage.BaseDamage);

            // Item on-hit buffs fire only for non-skill hits; skill hits reset DamageType instead.
            if (!isSkill)
                ItemController._Instance.ExecBuffOnHittedAndAttack(this, attacker,
                    Mathf.RoundToInt(damage.BaseDamage),
                    Mathf.RoundToInt(trueDamage), AttackType.Range);
            HealthHitPopUp(false);
            if (isSkill)
                DamageType = 0;

            PopUp(Mathf.RoundToInt(damage.BaseDamage).ToString(), 2, damage.IsCritical);
        }


        // Only reached by hits that were not absorbed, so death by damage happens only once the
        // mother is dead.
        if (Health.IsDead)
            CalberixSharedEvents.AnalyticDamageData(attacker, this, magicId, isSkill, ref a_Dictionary);
    }

    public override void BossBehaviour()
    {
        // A fresh target list on each call keeps a failed attempt's targets from carrying over.
        _BattleAICommand.SelectedTargets = new List<Battler>();

        if (!isBreak)
        {
            // Each branch rolls separately, and only when its Act test passes; on the first turn,
            // with Act 1, magic 1 is tried.
            if (Act <= 1 && RollChance() < 100)
            {
                BossAiDecision(3);
                // Act++ runs after the decision, which resets Act to 1 on success, so Act becomes
                // 2 and this first branch is skipped from then on.
                Act++;
            }
            else if (Act <= 2 && RollChance() < 30)
            {
                // At Act 2, a roll under 30 picks magic 1 again; otherwise the next branch tries
                // magic 2.
                BossAiDecision(3);
                Act++;
            }
            else if (Act <= 3 && RollChance() < 100)
            {
                BossAiDecision(4);
                Act++;
            }
        }
        else
        {
            // The first break starts at 0 and guards at 0, 1 and 2, then wakes on the fourth
            // broken turn; waking resets the count to 0 and the increment below makes it 1, so
            // later breaks guard only twice.
            if (_BattleTurn >= 3)
            {
                isAwake = true;
                // Item command on itself, then the break is cleared; isAwake keeps the next turn
                // check from breaking it again at once.
                BossAiDecision(2);
                isBreak = false;
                _BattleTurn = 0;
            }
            else _BattleAICommand.EnemyGuard(this);
            _BattleTurn++;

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
                    Act = 1;
                }
                else BossBehaviour();

                break;
            case 2:
                _Encounter.ComTypes = CommandTypes.Item;
                _Encounter.attackTarget = AttackTarget.SELF_TARGET;
                // Adds this battler as the target directly, without filtering, so the item command
                // is sent even when no enemy can be selected.
                _BattleAICommand.SelectedTargets.Add(this);
                _CalledOnce = true;
                SendCommandTarget(1);
                Act = 1;
                break;
            case 3:
                _Encounter.ComTypes = CommandTypes.Magic;
                SetEncounterMagicTarget(1, _Encounter);
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Calberix.battle.Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(1);
                    // With no targets, case 3 falls through to magic 2 and case 4 to LastAct, so
                    // the chain ends in an attack or a guard.
                    Act = 1;
                }
                else BossAiDecision(4);

                break;
            case 4:
                _Encounter.ComTypes = CommandTypes.Magic;
                SetEncounterMagicTarget(2, _Encounter);
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Calberix.battle.Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(2);
                    Act = 1;
                }
                else LastAct(_Encounter);

                break;
        }
    }

    /// <summary>
    /// Sets attackTarget from the magic's target type; a null magic or a type not listed leaves the
    /// previous attackTarget in place.
    /// </summary>
    protected void SetEncounterMagicTarget(int id, Encounter enc)
    {
        var magic = enc.GetMagic(id);
        if (magic == null) return;

        switch (magic.MagicTargetType)
        {
            case TargetType.Single:
                enc.attackTarget = AttackTarget.RANDOM_TARGET;
                break;
            case TargetType.Row:
                enc.attackTarget = AttackTarget.ROW_TARGET;
                break;
            case TargetType.Column:
                enc.attackTarget = AttackTarget.COLOUMN_TARGET;
                break;
            case TargetType.All:
                enc.attackTarget = AttackTarget.ALL_TARGET;
                break;
        }
    }

    private void SendCommandTarget(int comValue)
    {
        _BattleAICommand.SendCommandToTarget(comValue, this);
    }

    /// <summary>
    /// Final fallback: one attack attempt, then a guard if there are still no targets.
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
}
