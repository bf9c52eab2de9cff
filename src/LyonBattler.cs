/*
 * Runs a boss battler with a temporary element resistance, its own damage handling for offensive
 * skills, and turn-based selection of skills, magic and attacks. SetBossUniqueBehaviour opens a
 * resistance window that CheckBossOnEachTurn counts down, mirroring it in the ProtegeResist world
 * fact and a particle. While the window lasts, ReceiveDamage lets through only Light magic, which
 * also ends the window. BossBehaviour picks a decision id from health and rolls, BossAiDecision
 * sets the Encounter's command and sends it, and LastAct attacks or guards as a fallback.
 * SendCommandTarget counts sent commands, and a repeating Dark Breath branch fires when that count
 * reaches a random threshold.
 */
using System.Collections.Generic;
using Rewired;
using Calberix.battle;
using Calberix.core;
using Spine.Unity;
using UnityEngine;
using System;

public class LyonBattler : Battler
{
    [Header("LYON")]
    private BattleAICommand _BattleAICommand;
    private Encounter _Encounter;
    private int Act;
    private Transform CameraPreview;
    public Animator PreviewCameraAnimator;
    /// <summary>
    /// Incremented with every sent command and compared with DarkBreathTurn; reset after that
    /// branch sends.
    /// </summary>
    private int _BattleTurn1;
    private int _BattleTurn2;
    private bool _CalledOnce;
    // Dead cinematic
    private Transform DeadCamera;
    public Animator DeadCameraAnimator;
    /// <summary>
    /// Resistance turns left; while it is above zero, ReceiveDamage blocks every hit except Light
    /// magic.
    /// </summary>
    public int ElementResistActive;

    // Element Resist
    private bool firstCalled;
    private bool secondCalled;
    private bool thirdCalled;

    // Particle
    private ElementParticleInside _Particle;

    private int DarkBreathTurn;
    private int MagicMirrorTurn;

    public override bool IsDeadShader()
    {
        return false;
    }

    /// <summary>
    /// Needs _BattleHelper to be a BattleHelperBoss and an ElementParticleInside on this object,
    /// because its resist particle is hidden here right after the lookup.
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
        _CalledOnce = false;
        ElementResistActive = 0;
        _Particle = GetComponent<ElementParticleInside>();
        _Particle.ParticleResist.SetActive(false);
        
        // Integer Random.Range excludes its upper bound, so DarkBreathTurn is 10 or 11 and
        // MagicMirrorTurn is 5 or 6.
        DarkBreathTurn = UnityEngine.Random.Range(10, 12);
        MagicMirrorTurn = UnityEngine.Random.Range(5, 7);
    }

    
    public override Transform GetPreviewHelper()
    {
        return CameraPreview;
    }
    public override void CheckBossOnEachTurn()
    {
        // At zero health the battle phase is forced to end, and the resistance is cleared along
        // with its world fact.
        if (_Encounter.Health.Value <= 0)
        {
            Battle.Instance.Controller.phase = BattlePhase.ForceEnd;
            ElementResistActive = 0;
            PartyManager.Instance.WorldInfo.NewFact("ProtegeResist", 0);
        }
        // The counter drops every turn and is then clamped back to 0, so it never stays negative.
        // Example: set to 3, it reads 2, then 1, then 0 on the third turn, when the particle is
        // hidden and ProtegeResist returns to 0.
        ElementResistActive--;
        if (ElementResistActive <= 0)
        {
            ElementResistActive = 0;
            _Particle.ParticleResist.SetActive(false);
            PartyManager.Instance.WorldInfo.NewFact("ProtegeResist", 0);
        }
    }
    public override void SetBossUniqueBehaviour()
    {
        // Starts a three-turn window. The particle and the ProtegeResist fact set to 1 show it
        // until CheckBossOnEachTurn clears both.
        ElementResistActive = 3;
        _Particle.ParticleResist.SetActive(true);
        PartyManager.Instance.WorldInfo.NewFact("ProtegeResist", 1);
    }

    /// <summary>
    /// Takes one of two paths. A skill with zero DamagePercentage deals a percentage of the
    /// target's maximum health, taken from its first buff entry. Any other skill uses the offense
    /// formula, scaled by the target's timed-guard result.
    /// </summary>
    public override void SkillOffenseAttack (Battler target, int indexSkill)
    {
		
		float typeCheck = 1.0f;
		float finalDamage = 0;
        float physicalMultiplier = 100f;
		OffensiveBattleSkill offSkill = character.GetOffensiveSkillByIndex (indexSkill);
        
        if (offSkill.DamagePercentage == 0)
        {
            // Apply Skill Buff / Debuff First
            // Buff & Debuff

            string turnCommand = string.Empty;
            Buff itemBuff = new Buff();

            float buffHP = 0f;
            // Needs at least one BuffsChance entry, whose value is read as a percentage of maximum
            // health. Example: maximum health 1000 and value 30 give 300 damage.
            itemBuff = offSkill.BuffsChance[0].BuffEffect;

            buffHP = target.Health.MaxValue * itemBuff.value / 100f;

            // Fatal Blow
            if (target.BattlerType == BattlerType.Player && itemBuff.value >= 50f)
            {
                // For a player target with a value of 50 or more, a first element of Light or Air
                // replaces the amount with three times maximum health, 3000 for a 1000-health
                // target. The cast needs the player's Character to be a MainCharacter.
                MainCharacter mcTarget1 = target.Character as MainCharacter;
                if (mcTarget1.CharacterElements.Elements[0] == Element.Light || mcTarget1.CharacterElements.Elements[0] == Element.Air)
                {
                    buffHP = target.Health.MaxValue * 3;
                }
            }

            Damage normalAttack = new Damage(false, buffHP);
            
            // Sent as a skill hit, unrounded, with trueDamage equal to the same amount.
            target.ReceiveDamage(normalAttack, this, true, 0, buffHP);

            if (finalDamage > 0f)
            {
                target.OnHitShader();
            }
            UpdateBattlerActionInfo(turnCommand);
        }
        else
        {
            string turnCommand = string.Empty;
			
			// The multiplier stays at 100, meaning full damage, unless the target is guarding with
			// a TimedHit; then the timed-defense grade picks a percentage constant from Formula.
			if (target.TimedHit != null && target.BattlerState == BattlerState.Guard)
			{
				if (target.TimedHit.DefendHitState == TimedHitState.Perfect)
				{
					physicalMultiplier = Formula.GetConstant ("TimedDefPerfectDamage");
				}
				else if (target.TimedHit.DefendHitState == TimedHitState.Good)
				{
					physicalMultiplier = Formula.GetConstant ("TimedDefGoodDamage");
				}
				else if (target.TimedHit.DefendHitState == TimedHitState.Miss)
				{
					physicalMultiplier = Formula.GetConstant ("TimedDefMissDamage");
				}
			}

            finalDamage = Formula.OffenseSkillDamage(offSkill, this, target);
            // typeCheck is 1, so this step only rounds. Scaling comes after rounding, so 201 with
            // a multiplier of 50 gives 100.5.
            finalDamage = Mathf.Round(finalDamage * typeCheck);
            finalDamage = physicalMultiplier / 100f * finalDamage;

            Damage normalAttack = new Damage(false, finalDamage);
            ItemEvent = BuffEvent.ON_ATTACK;
            // Weakness is set before the hit lands. Each BuffsChance entry is passed to
            // SetMagicSkillDebuff with its own chance only after ReceiveDamage.
            target.SetPhysicalWeakness(target, this);
            target.ReceiveDamage(normalAttack, this, true, 0, finalDamage);
			
            for (int i = 0; i < offSkill.BuffsChance.Count; i++)
            {
                ItemController._Instance.SetMagicSkillDebuff(target, offSkill.BuffsChance[i].BuffEffect, offSkill.BuffsChance[i].Chance);
            }

            // Execute Buff Proc On Hitted
            target.ItemEvent = BuffEvent.ON_HITTED;

            if (finalDamage > 0)
            {
                target.OnHitShader();
            }

            UpdateBattlerActionInfo(turnCommand);
        }
    }

    public override void ReceiveDamage(Damage damage, Battler attacker, bool isSkill, int magicId = 0, float trueDamage = 0, bool disableBlockPopup = false)
    {
        // Cek Skill Protection
        if (ElementResistActive > 0)
        {
            // While resistance is up, a physical hit (magicId 0) or non-Light magic only shows the
            // resist popup and deals no damage.
            if (magicId > 0)
            {
                // Light magic passes and ends the window at once; the particle and world fact are
                // cleared on the next CheckBossOnEachTurn.
                Magic a_atkMagic = attacker.Character.GetMagic(magicId);
                if (a_atkMagic.Element == Element.Light)
                {
                    HealthHitPopUp(true);
                    ElementResistActive = 0;
                    // This path applies the damage before the block check, and without the guard
                    // halving or item procs of the normal path.
                    character.ReceiveDamage(damage.BaseDamage);
                    if ((int)damage.BaseDamage == 0)
                    {
                        if (!disableBlockPopup)
                        {
                            PopUp(CalberixBackend.Instance.GetLanguageData("L_Block", true), 2, damage.IsCritical);
                        }
                    }
                    else
                    {
                        HealthHitPopUp(false);

                        if (isSkill)
                        {
                            DamageType = 0;
                        }

                        PopUp(Mathf.RoundToInt(damage.BaseDamage).ToString(), 2, damage.IsCritical);
                    }
                }
                else
                {
                    PopUp(CalberixBackend.Instance.GetLanguageData("L_ResistDamage", true), 2, damage.IsCritical);
                }
            }
            else
            {
                PopUp(CalberixBackend.Instance.GetLanguageData("L_ResistDamage", true), 2, damage.IsCritical);
            }
        }
        else
        {
            // Without resistance, truncated base damage below 1 counts as a block. Otherwise
            // guarding halves the damage, for example 60 to 30, and non-skill hits run item and
            // weapon procs with rounded values.
            if ((int)damage.BaseDamage == 0)
            {
                if (!disableBlockPopup)
                {
                    PopUp(CalberixBackend.Instance.GetLanguageData("L_Block", true), 2, damage.IsCritical);
                }
            }
            else
            {
                

                if (battlerState == BattlerState.Guard)
                {
                    damage.BaseDamage = damage.BaseDamage / 2f;
                }
                character.ReceiveDamage(damage.BaseDamage);

                if (!isSkill)
                {
                    // Item Check
                    // Weapon Check
                    ItemController._Instance.ExecBuffOnHittedAndAttack(this, attacker, Mathf.RoundToInt(damage.BaseDamage), Mathf.RoundToInt(trueDamage), AttackType.Range);
                }


                HealthHitPopUp(false);

                if (isSkill)
                {
                    DamageType = 0;
                }

                PopUp(Mathf.RoundToInt(damage.BaseDamage).ToString(), 2, damage.IsCritical);
            }
        }

        // Analytics fire whenever health reports dead after this call, including after a blocked
        // or resisted hit.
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
            // Skills come first when available. Above half health the two rolls split 50/50
            // between skill indexes 0 and 1. Below half health, rolls under 20 use index 0, 20 to
            // 39 use index 1, and the rest use skill index 2.
            if (BossCanSkill && HpPercentage() >= 50f)
            {
                // Skill 1
                if (RollChance() < 50)
                {
                    BossAiDecision(1);
                }
                // Skill 2
                else
                {
                    BossAiDecision(2);
                }
            }
            else if (BossCanSkill && HpPercentage() < 50f)
            {
                // Skill 1
                int randomCalc = RollChance();
                if (randomCalc < 20)
                {
                    BossAiDecision(1);
                }
                // Skill 2
                else if (randomCalc >= 20 && randomCalc < 40)
                {
                    BossAiDecision(2);
                }
                // Skill 3
                else
                {
                    BossAiDecision(3);
                }
            }

            // Dark Breath
            else if (DarkBreathTurn <= _BattleTurn1)
            {
                // Checked only after the skill branches. Nothing marks it done, so it repeats each
                // time _BattleTurn1 reaches DarkBreathTurn.
                BossAiDecision(6);
                // The reset follows the send, so the count restarts from zero; with DarkBreathTurn
                // 10, ten more sent commands make the branch eligible again.
                _BattleTurn1 = 0;
            }

            else if (HpPercentage() >= 50f)
            {
                // Above half health a roll below 40 attacks a random target. Otherwise a second
                // roll below 40 picks magic decision 6, 40 to 79 picks 7, and the rest pick 8.
                // Below half health the magic bands shift to 30 and 60.
                if (RollChance() < 40)
                {
                    BossAiDecision(4);
                }
                else
                {
                    int randomCalc = RollChance();
                    if (randomCalc < 40)
                    {
                        BossAiDecision(6);
                    }
                    else if (randomCalc >= 40 && randomCalc < 80)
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
                if (RollChance() < 40)
                {
                    BossAiDecision(4);
                }
                else
                {
                    int randomCalc = RollChance();
                    if (randomCalc < 30)
                    {
                        BossAiDecision(6);
                    }
                    else if (randomCalc >= 30 && randomCalc < 60)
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
                LastAct(_Encounter);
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
                    LastAct(_Encounter);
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
                    _CalledOnce = true;
                }
                else
                {
                    LastAct(_Encounter);
                }
                break;

            case 3:
                _Encounter.ComTypes = CommandTypes.SkillUlti;
                SetEncounterSkillTarget(2, _Encounter);
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(2);
                    Act = 1;
                    _CalledOnce = true;
                }
                else
                {
                    LastAct(_Encounter);
                }
                break;

            case 4:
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
                    // A failed attack reruns BossBehaviour with fresh rolls, while the skill and
                    // magic decisions fall back to LastAct instead.
                    BossBehaviour();
                }
                break;

            case 5:
                // Sends a Charging command with no target filtering and no added target.
                _Encounter.ComTypes = CommandTypes.Charging;
                SendCommandTarget(1);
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
    /// Both counters advance on every sent command, and guards from LastAct advance neither.
    /// </summary>
    private void SendCommandTarget(int comValue)
    {
        _BattleTurn1++;
        _BattleTurn2++;
        _BattleAICommand.SendCommandToTarget(comValue, this);
    }

    /// <summary>
    /// Attacks a random filtered target, or guards when filtering leaves none, so it never
    /// re-enters BossBehaviour.
    /// </summary>
    private void LastAct(Encounter encounter)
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

    /// <summary>
    /// Returns CalberixUtility.Random(1, 100) for the threshold checks.
    /// </summary>
    private int RollChance()
    {
        var chanceCalc = CalberixUtility.Random(1, 100);
        return chanceCalc;
    }

    /// <summary>
    /// Clears two world facts when the boss dies. No dead-camera animation plays here, though
    /// BossOnInit caches that animator.
    /// </summary>
    public override void CheckBossOnDeadCinematic()
    {
        PartyManager.Instance.WorldInfo.RemoveFact("ScatiaBreakProtegeDialogue");
        PartyManager.Instance.WorldInfo.RemoveFact("ScatiaRevealWeakness");
    }
}
