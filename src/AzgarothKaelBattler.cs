/*
 * Drives the Azgaroth boss fight. Each turn, BossBehaviour picks a decision from opening, skill,
 * health-threshold, turn-count and random rules, and BossAiDecision turns it into an Attack,
 * SkillUlti, Magic or Charging command through the shared BattleAICommand. The boss takes damage
 * only while weak, a state SetWeak switches together with skip chance and animator;
 * CheckBossOnEachTurn counts the stun down and wakes it. ReceiveDamage trims hits so health stops
 * at 9% of max, and CheckBossOnEachTurn forces the battle to end once health is at or below 10%.
 * BossOnInit must run first, since it caches the command object, encounter, cameras and animator
 * that the other methods use.
 */
using UnityEngine;
using System.Collections.Generic;
using Calberix.battle;
using Calberix.core;
using Calberix;
using System;

public class AzgarothKaelBattler : Battler
{
    [Header ("AZGAROTH feat KAEL BATTLER")]
    BattleAICommand _BattleAICommand;
    Encounter _Encounter;
    /// <summary>
    /// Retry counter shared with BossAiDecision: it rests at 1, rises with each decision attempt in
    /// a turn, and returns to 1 once a command is sent or the boss guards.
    /// </summary>
    int Act;
    Transform CameraPreview;
	public Animator PreviewCameraAnimator;
    /// <summary>
    /// Counts commands sent through SendCommandTarget since the turn-count rule last picked
    /// decision 3; BossBehaviour compares it with FatalSpiralTurn.
    /// </summary>
    int _BattleTurn;
    Transform DeadCamera;
    public Animator DeadCameraAnimator;
    ElementParticleInside particleAbsorb;
    /// <summary>
    /// Starts true, but the opening turn sets it false, so the next turn that reaches the threshold
    /// rules is sent toward decision 5.
    /// </summary>
    bool SecondTurn = true;
    bool FirstTurn;
    int FatalSpiralTurn;
    /// <summary>
    /// Once-only latches for the Magic decision 3 at half and at a quarter health; BossOnInit does
    /// not clear them.
    /// </summary>
    bool MustDone2;
    bool MustDone3;
    bool evenDead;
    bool battleEnd;
    bool _Weak;
    /// <summary>
    /// Stun turns left: SetWeak(true) sets it from a backend constant, and CheckBossOnEachTurn
    /// counts it down and ends the stun at 0.
    /// </summary>
    int _WeakTurn;

    Animator _BattlerAnim;

    /// <summary>
    /// Read-only, so weakness changes only through SetWeak, which keeps skip chance, animator and
    /// countdown in step.
    /// </summary>
    public bool Weak
    {
        get { return _Weak; }
    }

    public override bool IsDeadShader ()
    {
        return false;
    }

    public override void BossOnInit ()
    {
        Battle.Instance.Controller.waitForCinematic = false;

        _BattleAICommand = Battle.Instance.battleAICommand;
        _Encounter = character as Encounter;
        // _BattleHelper must be a BattleHelperBoss; the preview and dead camera transforms and
        // their Animators are cached for GetPreviewHelper and CheckBossOnDeadCinematic.
        CameraPreview = ((BattleHelperBoss)_BattleHelper).PreviewAnimation;
		PreviewCameraAnimator = CameraPreview.GetComponent<Animator> ();
        DeadCamera = ((BattleHelperBoss)_BattleHelper).DeadCinematic;
        DeadCameraAnimator = DeadCamera.GetComponent<Animator>();
        Act = 1;
        evenDead = false;
        _Weak = false;

        // _BattlerAnim must be set before SetWeak, which writes animator parameters;
        // SetWeak(false) then fires Wake and clears IsSkip and the countdown.
        _BattlerAnim = GetComponent<Animator>();
        SetWeak(false);
        _WeakTurn = 0;
    }

    public override Transform GetPreviewHelper() {
        return CameraPreview;
    }

    public override void CheckBossOnEachTurn()
    {
        // At or below a tenth of max health the phase is forced to end, and the stun is not
        // counted down; because ReceiveDamage holds health at 9% or more, reaching this threshold
        // is how the fight finishes.
        if ((health.Value / health.MaxValue) <= 0.10f)
        {            
            Battle.Instance.Controller.phase = BattlePhase.ForceEnd;
        }
        else
        {
            // A countdown of 0 means not stunned. With a stun constant of 2, SetWeak(true) sets 2,
            // the next check leaves 1, and the one after reaches 0 and wakes the boss.
            if (_WeakTurn > 0)
            {
                _WeakTurn -= 1;
                if (_WeakTurn == 0)
                {
                    SetWeak(false);
                }
            }            
        }
    }

    public void SetWeak(bool v)
    {
        _Weak = v;
        // 101 marks the weak state and -1 the awake state; the branch below sets IsSkip and picks
        // the animator trigger from the sign of this value.
        _SkipChance = v ? 101 : -1;
        _BattlerAnim.SetBool("IsWeak", _Weak);
        if(_SkipChance <= 0)
        {
            IsSkip = false;
            _BattlerAnim.SetTrigger("Wake");
        }
        else
        {
            IsSkip = true;
            _BattlerAnim.SetTrigger("Weak");
        }

        // The stun length is read from the backend each time the boss is weakened; waking clears
        // it to 0.
        _WeakTurn = v ? (int)CalberixBackend.Instance.GetConstantValueFormula("Azgaroth_Stun_Turn") : 0;
    }

    public override void SkillOffenseAttack(Battler target, int indexSkill)
    {
        // Target and skill index are ignored: the hit always goes to the controller's Eris
        // battler, which requires the active controller to be a BattleControllerAzgaroth.
        var battle = Battle.Instance.Controller as BattleControllerAzgaroth;
        battle.ErisBattler.ReceiveAttack();
    }

    public override void ReceiveDamage(Damage damage, Battler attacker, bool isSkill, int magicId = 0, float trueDamage = 0f, bool disableBlockPopup = false)
    {
        // Damage lands only while weak and above 9% health; otherwise the hit is cancelled with an
        // Immortal popup, so ordinary hits never lower health outside the stun window.
        if (!_Weak || health.Value / health.MaxValue <= 0.09f)
        {
            PopUp(CalberixBackend.Instance.GetLanguageData("L_Immortal"), 4, false);
        }
        else
        {
            // A base damage that truncates to 0 counts as blocked and changes nothing; callers can
            // suppress the Block popup.
            if ((int)damage.BaseDamage == 0)
            {
                if (!disableBlockPopup)
                {
                    PopUp(CalberixBackend.Instance.GetLanguageData("L_Block"), 3, HitRange, false);
                }
            }
            else
            {
                HealthHitPopUp(true);
                // If the hit would leave 9% or less, three world facts are recorded and damage is
                // trimmed so health stops at 9% of max. With 500 of 1000 health and a 450 hit,
                // (500-450)/1000 = 0.05, so damage becomes RoundToInt(500-90) = 410, leaving 90.
                if (((float)health.Value - (float)damage.BaseDamage) / (float)health.MaxValue <= 0.09f)
                {
                    PartyManager.Instance.WorldInfo.NewFact("AzgarothKaelTalk2", 1);
                    PartyManager.Instance.WorldInfo.NewFact("AzgarothKaelTalk3", 1);
                    PartyManager.Instance.WorldInfo.NewFact("AzgarothKaelTalk4", 1);
                    damage.BaseDamage = Mathf.RoundToInt(health.Value - (0.09f*health.MaxValue));
                }
                character.ReceiveDamage(damage.BaseDamage);
                // On-hit item buffs run only for non-skill hits and use the damage after any
                // trimming.
                if (!isSkill)
                {
                    ItemController._Instance.ExecBuffOnHittedAndAttack(this, attacker, Mathf.RoundToInt(damage.BaseDamage), Mathf.RoundToInt(trueDamage), AttackType.Range);
                }
                HealthHitPopUp(false);
                if (isSkill)
                {
                    DamageType = 0;
                }
                // The popup shows the damage actually applied, after trimming.
                PopUp(Mathf.RoundToInt(damage.BaseDamage).ToString(), 2, HitRange, false);
            }
        }
    }

    public override void BossBehaviour()
    {
        // A fresh target list on every call, so retries coming back from BossAiDecision start with
        // no leftover selection.
        _BattleAICommand.SelectedTargets = new List<Battler>();
        if (TestAI)
        {
            BossAiDecision(TestCase);
        }
        else
        {
            // The opening turn always tries decision 2 and clears SecondTurn, which routes a later
            // turn to decision 5.
            if (FirstTurn == false)
            {
                BossAiDecision(2);
                FirstTurn = true;
                SecondTurn = false;
            }
            else
            {
                // Whenever BossCanSkill is true, decision 2 takes priority over every rule below.
                if (BossCanSkill)
                {
                    BossAiDecision(2);
                }
                else
                {
                    // The half check comes first. If health drops from above half to below a
                    // quarter in one turn, the half-health cast happens now and the quarter-health
                    // cast on the next turn that gets this far.
                    if (HpPercentage() <= 50f && MustDone2 == false)
                    {
                        MustDone2 = true;
                        BossAiDecision(3);
                    }
                    else if (HpPercentage() <= 25f && MustDone3 == false)
                    {
                        MustDone3 = true;
                        BossAiDecision(3);
                    }
                    else
                    {
                        // Decision 5 is also chosen whenever EachHpReduced(0, 20f) reports true,
                        // and it sets SecondTurn again.
                        if (SecondTurn == false || EachHpReduced(0, 20f))
                        {
                            SecondTurn = true;
                            BossAiDecision(5);
                        }
                        else
                        {
                            // The counter is reset after the decision, so the command this cast
                            // sends is not counted toward the next one.
                            if (_BattleTurn >= FatalSpiralTurn)
                            {
                                BossAiDecision(3);
                                _BattleTurn = 0;
                            }
                            else
                            {
                                // Each else-if rolls again, so the second threshold applies only
                                // to turns that failed the first. Above 80% health, a first roll
                                // under 60 attacks, otherwise a new roll under 70 picks decision
                                // 4, and anything else picks decision 5.
                                if (HpPercentage() >= 80)
                                {
                                    if (RollChance() < 60)
                                    {
                                        BossAiDecision(1);
                                    }
                                    else if (RollChance() < 70)
                                    {
                                        BossAiDecision(4);
                                    }
                                    else
                                    {
                                        BossAiDecision(5);
                                    }
                                }
                                else if (HpPercentage() < 80 && HpPercentage() >= 30)
                                {
                                    if (RollChance() < 40)
                                    {
                                        BossAiDecision(1);
                                    }
                                    else if (RollChance() < 50)
                                    {
                                        BossAiDecision(4);
                                    }
                                    else
                                    {
                                        BossAiDecision(5);
                                    }
                                }
                                else if (HpPercentage() < 30)
                                {
                                    // Below 30% both rolls use 40, and the remaining turns go to
                                    // decision 5.
                                    if (RollChance() < 40)
                                    {
                                        BossAiDecision(1);
                                    }
                                    else if (RollChance() < 40)
                                    {
                                        BossAiDecision(4);
                                    }
                                    else
                                    {
                                        BossAiDecision(5);
                                    }
                                }
                                else
                                {
                                    BossAiDecision(1);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// For cases that filter targets, an empty selection calls BossBehaviour again to re-decide.
    /// This recursion ends when some branch finds a target, or in a guard once the tries run out.
    /// </summary>
    public void BossAiDecision(int id)
    {
        // Each try raises Act and a sent command resets it; a turn without a target ends in a guard.
        Act++;
        // From the resting value 1, the increment gives 2 through 7 on six attempts; the seventh
        // call makes it 8, guards instead and restores 1.
        if (Act > 7)
        {
            Act = 1;
            _BattleAICommand.EnemyGuard(this);
            return;
        }
        switch (id)
        {
            case (1):
                // A basic attack on a random party member, sent as command 1.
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
                _Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
                SetEncounterSkillTarget(0, _Encounter);
                // Targets are filtered against the Eris battler rather than the party list, and
                // the command is sent without checking the selection, so this case never calls
                // back into BossBehaviour.
                _BattleAICommand.AiBehaviour.FilteringTarget(this, (Battle.Instance.Controller as BattleControllerAzgaroth).ErisBattler);
                SendCommandTarget(0);
                Act = 1;
                break;
            // Cases 3, 4 and 5 are all Magic at a random party target and differ only in the
            // command value they send: 1, 2 and 3.
            case (3):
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
            case (4):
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
            case (5):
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
            case (6):
                // Charging sends command 1 with no target filtering.
                _Encounter.ComTypes = CommandTypes.Charging;
                SendCommandTarget(1);
                break;
            // Ids outside 1 to 6 send nothing and do not guard.
            default:
                break;
        }
    }
    void SendCommandTarget(int comValue)
    {
        // Every sent command advances the counter that BossBehaviour compares with
        // FatalSpiralTurn.
        _BattleTurn += 1;
        _BattleAICommand.SendCommandToTarget(comValue, this);
    }

    int RollChance()
    {
        // Each call makes a new draw from CalberixUtility.Random(1, 100), which callers compare
        // against percentage thresholds.
        int RollChance = CalberixUtility.Random(1, 100);
        return RollChance;
    }

    public override void CheckBossOnDeadCinematic()
    {
        // Raises the dead-camera event for this battler and blends the dead camera's Animator into
        // the DEAD_CINEMATIC state with a 0.1 transition.
        EventManager.Instance.TriggerEvent(new CameraDeadCinematic(this, DeadCamera));
        DeadCameraAnimator.CrossFade("DEAD_CINEMATIC", 0.1f);
    }

    public override bool IsForceEnd()
    {
        // Pairs with the ForceEnd phase that CheckBossOnEachTurn sets at 10% health.
        return true;
    }
}
