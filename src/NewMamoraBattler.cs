/*
 * Runs a standalone boss battler whose AI chooses among an opening magic, two skills, an attack,
 * three further magics and a periodic self-heal, based on health percentage and random rolls.
 * BossOnInit must run first: it caches the AI command hub, the encounter and the camera animators,
 * and draws the heal interval. BossBehaviour picks a case and BossAiDecision sends it. When a
 * command finds no targets, BossAiDecision re-enters BossBehaviour, and the shared Act counter
 * caps these retries before LastAct attacks or guards. SendCommandTarget counts sent commands in
 * _BattleTurn, which paces the heals.
 */
using System.Collections.Generic;
using DG.Tweening;
using Calberix.battle;
using Calberix.core;
using UnityEngine;
using Random = UnityEngine.Random;

public class NewMamoraBattler : Battler
{
    private Transform DeadCamera;

    private Animator CameraAnimator;
    private Animator DeadCameraAnimator;

    private Transform CameraPreview;
    private BattleAICommand _BattleAICommand;
    private Encounter _Encounter;
    /// <summary>
    /// Retry counter shared with BossAiDecision: raised on each attempt and reset to 1 on success.
    /// </summary>
    private int Act;
    /// <summary>
    /// Counts commands sent through SendCommandTarget; guards and heals are not counted.
    /// </summary>
    private int _BattleTurn;

    private bool _CalledOnce;
    /// <summary>
    /// Number of sent commands between heals, drawn once at init.
    /// </summary>
    private int sareneSongTurn;
    /// <summary>
    /// Heals done so far; multiplied by the interval, it sets the next heal threshold.
    /// </summary>
    private int sareneSongDone;

    /// <summary>
    /// True until the first decision, which forces the opening magic 4.
    /// </summary>
    private bool firstAction = true;

    public override void BossOnInit()
    {
        Calberix.battle.Battle.Instance.Controller.waitForCinematic = true;
        _BattleAICommand = Calberix.battle.Battle.Instance.battleAICommand;
        _Encounter = character as Encounter;
        Act = 1;

        CameraPreview = ((BattleHelperBoss)_BattleHelper).PreviewAnimation;
        CameraAnimator = CameraPreview.GetComponent<Animator>();

        DeadCamera = ((BattleHelperBoss)_BattleHelper).DeadCinematic;
        DeadCameraAnimator = DeadCamera.GetComponent<Animator>();

        // UnityEngine's integer Range excludes its max, so this is 7, 8 or 9.
        sareneSongTurn = Random.Range(7, 10);

        firstAction = true;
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

    public override void BossBehaviour()
    {
        _BattleAICommand.SelectedTargets = new List<Battler>();

        if (TestAI)
        {
            BossAiDecision(TestCase);
            return;
        }

        // firstAction is cleared before dispatch, so a retry after no targets does not take this
        // branch again for that reason.
        if (firstAction || EachHpReduced(0, 20))
        {
            firstAction = false;
            BossAiDecision(4);
        }
        else
        {
            // These two checks cover both sides of 50, so when BossCanSkill holds, the heal and
            // the other commands below are only reached when skills are unavailable.
            if (BossCanSkill && HpPercentage() >= 50)
            {
                // At half health or above, a roll under 70 picks skill 0 and anything else skill
                // 1; below half, the split is 50/50.
                if (RollChance() < 70)
                    BossAiDecision(2);
                else
                    BossAiDecision(3);
            }
            else if (BossCanSkill && HpPercentage() < 50)
            {
                if (RollChance() < 50)
                    BossAiDecision(2);
                else
                    BossAiDecision(3);
            }
            else if (sareneSongTurn * sareneSongDone + 1 <= _BattleTurn)
            {
                // The threshold is interval × heals done + 1, so with an interval of 8 heals come
                // once _BattleTurn reaches 1, 9, 17 and so on; a heal sends no command and leaves
                // Act and _BattleTurn unchanged.
                PoolingHeal();
                sareneSongDone++;
            }
            else if (HpPercentage() >= 50)
            {
                if (RollChance() < 50)
                    BossAiDecision(1);
                else
                {
                    // Second roll: under 20 gives magic 3, under 60 magic 2, and anything else
                    // magic 1.
                    var rollDiaGI = RollChance();
                    if (rollDiaGI < 20)
                        BossAiDecision(6);
                    else if (rollDiaGI < 60)
                        BossAiDecision(5);
                    else
                        BossAiDecision(7);
                }
            }
            else if (HpPercentage() < 50)
            {
                if (RollChance() < 30)
                    BossAiDecision(1);
                else
                {
                    // Below half health the low bands swap: under 20 gives magic 2, under 40 magic
                    // 3, and anything else magic 1, so magic 1 gets a larger share.
                    var rollDiaGI = RollChance();
                    if (rollDiaGI < 20)
                        BossAiDecision(5);
                    else if (rollDiaGI < 40)
                        BossAiDecision(6);
                    else
                        BossAiDecision(7);
                }
            }
            else
                BossAiDecision(1);
        }
    }

    private void BossAiDecision(int id)
    {
        // Act is raised before dispatch and reset to 1 when a command finds targets or the fallback runs.
        Act++;
        // Each retry through BossBehaviour raises Act again: starting from 1, six attempts raise
        // it to 7, and the seventh call reaches 8 and goes to LastAct instead of dispatching.
        if (Act > 7)
        {
            LastAct(_Encounter);
            return;
        }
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
                _Encounter.ComTypes = CommandTypes.SkillUlti;
                // Skills 0 and 1 are sent with those ids as the command value.
                SetEncounterSkillTarget(0, _Encounter);
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Calberix.battle.Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(0);
                    Act = 1;
                }
                else BossBehaviour();

                break;
            case 3:
                _Encounter.ComTypes = CommandTypes.SkillUlti;
                SetEncounterSkillTarget(1, _Encounter);
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Calberix.battle.Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(1);
                    Act = 1;
                }
                else BossBehaviour();

                break;
            case 4:
                _Encounter.ComTypes = CommandTypes.Magic;
                // Magic cases 4, 5, 6 and 7 use magic ids 4, 2, 3 and 1 and send the same id.
                SetEncounterMagicTarget(4, _Encounter);
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Calberix.battle.Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(4);
                    Act = 1;
                }
                else BossBehaviour();

                break;
            case 5:
                _Encounter.ComTypes = CommandTypes.Magic;
                SetEncounterMagicTarget(2, _Encounter);
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Calberix.battle.Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(2);
                    Act = 1;
                }
                else BossBehaviour();


                break;
            case 6:
                _Encounter.ComTypes = CommandTypes.Magic;
                SetEncounterMagicTarget(3, _Encounter);
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Calberix.battle.Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(3);
                    Act = 1;
                }
                else BossBehaviour();

                break;
            case 7:
                _Encounter.ComTypes = CommandTypes.Magic;
                SetEncounterMagicTarget(1, _Encounter);
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Calberix.battle.Battle.Instance.charList);
                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(1);
                    Act = 1;
                }
                else BossBehaviour();


                break;
        }
    }

    private void SendCommandTarget(int comValue)
    {
        // Counted before sending, so LastAct's attack also counts, while EnemyGuard does not.
        _BattleTurn++;
        _BattleAICommand.SendCommandToTarget(comValue, this);
    }

    private void LastAct(Encounter encounter)
    {
        // Reached once Act passes 7; a guard follows if the attack still finds no targets, which
        // ends the retries.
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

    private void PoolingHeal()
    {
        var poolobject = BattlePoolingSystem.Instance.InstantiateAPS("heal_LV1");
        var b_particle = poolobject.GetComponent<BattleParticle>();
        b_particle.Initiate(poolobject, gameObject, null);
        SetRegen();
    }

    private void SetRegen()
    {
        // 2% of max health, e.g. 20 for a max of 1000, shown floored at this battler's own
        // transform.
        var healAmount = Health.MaxValue * 2 / 100;
        Health.Increase(healAmount);
        PopUp(Mathf.FloorToInt(healAmount).ToString(), 3, transform, false);
    }

    protected void SetEncounterMagicTarget(int id, Encounter enc)
    {
        // Sets attackTarget from the magic's target type; a null magic or a type not listed leaves
        // the previous attackTarget in place.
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

    public override void CheckBossOnDeadCinematic()
    {
        // Only plays the death camera, since this battler has no partner to drain.
        EventManager.Instance.TriggerEvent(new CameraDeadCinematic(this, DeadCamera));
        DeadCameraAnimator.CrossFade("DEAD_CINEMATIC", 0.1f);
    }
}
