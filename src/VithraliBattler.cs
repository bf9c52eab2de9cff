using System;
using System.Collections.Generic;
using Calberix.core;
using Calberix.battle;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>Script class for Vithrali that inherits <see cref="Battler"/>. Override various behavior of battler for Vithrali Boss</summary>
public class VithraliBattler : Battler
{
    [HeaderAttribute("VITHRALI")]
    private BattleAICommand _BattleAICommand;
    private Encounter _Encounter;
    private int Act;
    private int _BattleTurn;

    //Preview Camera Reference
    private Transform CameraPreview;
    public Animator PreviewCameraAnimator;

    //Dead Camera
    private Transform DeadCamera;
    public Animator DeadCameraAnimator;
    private bool skillPrepare = false;

    private bool first;
    private bool second;
    private bool third;

    private int ElectricBarier;
    private ElementParticleInside _Particle;

    private int PerfectBodyTurn;

    private bool ReflectDone;
    private bool Reflect2;
    private bool Reflect3;
    private bool Reflect4;
    private bool Reflect5;

    private bool healDone;

    /// <summary>To set the shading not go dead</summary>
    public override bool IsDeadShader() { return false; }

    /// <summary>To set up Vithrali behaviour when the battle and spawn process just done</summary>
    public override void BossOnInit()
    {
        Battle.Instance.Controller.waitForCinematic = true;
        _BattleAICommand = Battle.Instance.battleAICommand;
        _Encounter = character as Encounter;
        CameraPreview = ((BattleHelperBoss)_BattleHelper).PreviewAnimation;
        PreviewCameraAnimator = CameraPreview.GetComponent<Animator>();
        DeadCamera = ((BattleHelperBoss)_BattleHelper).DeadCinematic;
        DeadCameraAnimator = DeadCamera.GetComponent<Animator>();
        Act = 1;
        ElectricBarier = 0;
        skillPrepare = false;

        _Particle = GetComponent<ElementParticleInside>();
        _Particle.ParticleResist.SetActive(false);

        // Perfect body comes on a turn count picked once per battle; UnityEngine.Random.Range with
        // ints excludes 10, so it is 7, 8 or 9.
        PerfectBodyTurn = UnityEngine.Random.Range(7, 10);

        ReflectDone = false;

        healDone = false;
    }

    /// <summary>Vithrali's cinematic preview to display</summary>
    public override Transform GetPreviewHelper() { return CameraPreview; }

    public override void CheckBossOnEachTurn()
    {
        // The barrier counts down once per boss turn; SetBossUniqueBehaviour arms it for 2 turns.
        ElectricBarier--;
        if (ElectricBarier <= 0)
        {
            ElectricBarier = 0;
            _Particle.ParticleResist.SetActive(false);
        }
    }

    public override void SetBossUniqueBehaviour()
    {
        ElectricBarier = 2;
        _Particle.ParticleResist.SetActive(true);
    }

    public override void ReceiveDamage(Damage damage, Battler attacker, bool isSkill, int magicId = 0, float trueDamage = 0, bool disableBlockPopup = false)
    {
        bool ElementEarthNew = false;
        // While the barrier is up, an attacker hitting with earth magic or with no magic at all
        // (magicId 0) is stunned.
        if (ElectricBarier > 0)
        {
            if (magicId > 0)
            {
                Magic magic = attacker.Character.GetMagic(magicId);
                if (magic.Element == global::Element.Earth)
                {
                    ElementEarthNew = true;
                }
                else
                {
                    ElementEarthNew = false;
                }
            }
            else
            {
                ElementEarthNew = true;
            }

            if (ElementEarthNew)
            {
                Buff debuffStun = Buff.Copy(CalberixBackend.Instance.BuffDictionary[3]);
                // The chance is 101, above any 1–100 roll, so the stun always lands when the dice
                // decide it.
                ItemController._Instance.SendTargetDebuff(attacker, debuffStun, 101);
            }
        }

        // A base damage under 1 is truncated to 0 and shows a block popup instead of a number.
        if ((int)damage.BaseDamage == 0)
        {

            if (disableBlockPopup == false)
            {
                PopUp(CalberixBackend.Instance.GetLanguageData("L_Block"), 2, damage.IsCritical);
            }
        }
        else
        {
            HealthHitPopUp(true);
            if (battlerState == BattlerState.Guard)
            {
                // Guarding halves the damage before it is applied, and the popup shows the halved
                // amount.
                damage.BaseDamage = damage.BaseDamage / 2;
            }
            character.ReceiveDamage(damage.BaseDamage);

            // On-hit buffs fire only for normal hits, never for skills.
            if (isSkill == false)
            {
                ItemController._Instance.ExecBuffOnHittedAndAttack(this, attacker, Mathf.RoundToInt(damage.BaseDamage), Mathf.RoundToInt(trueDamage), AttackType.Range);
            }

            HealthHitPopUp(false);

            if (isSkill)
            { //cuman mastiin, stlah pake ultimate karakter tdk kaget
                // After an ultimate the damage type is reset to NORMAL, so the boss does not play
                // the hit reaction.
                DamageType = 0;
            }

            PopUp(Mathf.RoundToInt(damage.BaseDamage).ToString(), 2, damage.IsCritical);
        }

        //------------------- Analytics
        if (health.IsDead)
        {
            CalberixSharedEvents.AnalyticDamageData(attacker, this, magicId, isSkill, ref a_Dictionary);
        }
    }

    /// <summary>Vithrali's cinematic behavior to set up when it is the first time Vithrali want to perform attack on player's turn</summary>
    public override void BossBehaviour()
    {
        _BattleAICommand.SelectedTargets = new List<Battler>();
        if (TestAI)
        {
            BossAiDecision(TestCase);
        }
        else if (healDone == false && HpPercentage() < 30)
        {
            healDone = true;
            BossAiDecision(3);
        }
        else if (EachHpReduced(0, 20))
        {
            BossAiDecision(9);
        }
        else if (BossCanSkill && HpPercentage() >= 50)
        {
            // Here "<" is used, so 70 means a 69% chance of circular weapon (roll 1–69).
            if (RollChance() < 70)
            {
                BossAiDecision(4);
            }
            else
            {
                BossAiDecision(5);
            }

        }
        else if (BossCanSkill && HpPercentage() < 50)
        {
            if (RollChance() < 50)
            {
                BossAiDecision(4);
            }
            else
            {
                BossAiDecision(5);
            }
        }
        else if (_BattleTurn >= PerfectBodyTurn)
        {
            BossAiDecision(2);
            _BattleTurn = 0;
        }
        else if (HpPercentage() >= 50)
        {
            int decision = RollChance();
            if (decision < 50)
            {
                BossAiDecision(1);
            }
            else
            {
                // A second roll picks the weapon move, so at ≥50% health quick strike has about
                // 50% × 59% ≈ 30% overall.
                var actionWeaponDecision = RollChance();

                if (actionWeaponDecision < 60)
                {
                    BossAiDecision(7);
                }
                else
                {
                    BossAiDecision(8);
                }
            }
        }
        else if (HpPercentage() < 50)
        {
            int decision = RollChance();
            if (decision < 30)
            {
                BossAiDecision(1);
            }
            else
            {
                var actionWeaponDecision = RollChance();

                if (actionWeaponDecision < 40)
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
            BossAiDecision(1);
        }
    }

    /// <summary> To give go to Vithrali next behaviour too perform</summary>
    /// <param name="id"> The integer 'decision' chosen at RngCandidate for AI Decision </param>
    public void BossAiDecision(int id)
    {
        switch (id)
        {
            case 1: //basic attack
                _Encounter.ComTypes = CommandTypes.Attack; //set the command type of boss as attack command
                _Encounter.attackTarget = AttackTarget.RANDOM_TARGET; //Random
                // skillPrepare is set here but not read in this class.
                skillPrepare = true;
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList); //find and filter the boss attack target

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
            case 2: //perfect body
                // Perfect body sends no target filtering and leaves Act as it was.
                _Encounter.ComTypes = CommandTypes.Charging; //set the command type of boss as charging command
                SendCommandTarget(1);
                break;
            case 3: //auto-heal
                _Encounter.ComTypes = CommandTypes.Item;
                _Encounter.attackTarget = AttackTarget.SELF_TARGET;

                _BattleAICommand.SelectedTargets.Add(this);
                SendCommandTarget(1);

                Act = 1;
                break;
            case 4: //circular weapon
                _Encounter.ComTypes = CommandTypes.SkillUlti; //set the command type of boss as ultimate command
                SetEncounterSkillTarget(0, _Encounter); //to setup / spawn skill targetter where boss attack will occur
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList); //find and filter the boss ultimate target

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
            case 5: //thunder break
                _Encounter.ComTypes = CommandTypes.SkillUlti; //set the command type of boss as ultimate command
                SetEncounterSkillTarget(1, _Encounter); //to setup / spawn skill targetter where boss attack will occur
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList); //find and filter the boss ultimate target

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

            case 7: //quick strike
                _Encounter.ComTypes = CommandTypes.Magic; //set the command type of boss as magic command
                _Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList); //find and filter the boss magic target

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
            case 8: //stratagem
                _Encounter.ComTypes = CommandTypes.Magic; //set the command type of boss as magic command
                _Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList); //find and filter the boss magic target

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
            case 9: //regulator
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
            // When no target is found, magic falls back to a basic attack, and then to guarding,
            // instead of recursing.
            LastAct(_Encounter);
        }
    }

    private void SendCommandTarget(int comValue)
    {
        _BattleTurn++;
        _BattleAICommand.SendCommandToTarget(comValue, this); //to send the boss behaviour command to target
    }

    /// <summary>Vithrali's attack behavior when AI can not find the available target to attack</summary>
    /// <param name="encounter">The encounter to store attack decision information</param>
    private void LastAct(Encounter encounter)
    {
        // Act is set both before and after, so it ends at 1 on either path.
        Act = 1;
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
            _BattleAICommand.EnemyGuard(this);
        }
    }

    /// <summary> To roll the boss action chance</summary>
    /// <returns> The decision / percent chance of boss attack action </returns>
    private int RollChance()
    {
        var decision = CalberixUtility.Random(1, 100);
        return decision;
    }

    public override void CheckBossOnDeadCinematic()
    {
        EventManager.Instance.TriggerEvent(new CameraDeadCinematic(this, DeadCamera)); // Event when boss dead during player attack

        DeadCameraAnimator.CrossFade("DEAD_CINEMATIC", 0.1f);
    }
}
