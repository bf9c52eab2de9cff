/*
 * Drives the True Azgaroth boss's turn choices: a scripted opening, one-time casts at health
 * thresholds, a timed fatal spiral and weighted random picks by health band. BossBehaviour chooses
 * an action id, and BossAiDecision maps that id to a command type and slot, filters targets into
 * the shared SelectedTargets list and sends the command. When no target qualifies, it re-enters
 * BossBehaviour. Act caps those re-entries within a turn, and _BattleTurn counts sent commands
 * toward FatalSpiralTurn. SkillOffenseAttack replaces skill index 1 with an effect that leaves a
 * living target at 1 health.
 */
using Calberix.battle;
using Calberix.core;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Note:
/// This is static script, the entire code may be changed according the prototype needs.
/// </summary>
public class TrueAzgarothBattler : Battler
{
  [Header("TRUE AZGAROTH BATTLER")]
  private BattleAICommand _BattleAICommand;
  private Encounter _Encounter;
  private int Act;
  private Transform CameraPreview;
  public Animator PreviewCameraAnimator;
  private int _BattleTurn;
  private Transform DeadCamera;
  public Animator DeadCameraAnimator;

  /// <summary>
  /// FirstTurn and SecondTurn script the opening. The first BossBehaviour call sends skill 0 and
  /// clears SecondTurn, and the next call that gets past the health checks casts case 6 and sets
  /// SecondTurn again.
  /// </summary>
  private bool FirstTurn = false;
  private bool SecondTurn = true;
  private bool MustDone2;
  private bool MustDone3;
  private bool MustDone4;
  private int FatalSpiralTurn;

  public override bool IsDeadShader()
  {
    return false;
  }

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
    // UnityEngine.Random.Range with int bounds excludes the maximum, so the spiral waits for 7, 8
    // or 9 sent commands. The value is rolled once here and is not rolled again after each spiral.
    FatalSpiralTurn = Random.Range(7, 10);
    MustDone2 = false;
    MustDone3 = false;
    MustDone4 = false;
  }

  public override Transform GetPreviewHelper()
  {
    return CameraPreview;
  }

  public override void BossBehaviour()
  {
    // A fresh list on each try, so the Count checks reflect only this filtering; each retry
    // through BossAiDecision creates another.
    _BattleAICommand.SelectedTargets = new System.Collections.Generic.List<Battler>();

    if (TestAI)
    {
      BossAiDecision(TestCase);
      return;
    }

    if (FirstTurn == false)
    {
      BossAiDecision(2);
      FirstTurn = true;
      SecondTurn = false;
    }
    else if (HpPercentage() <= 50 && !MustDone3)
    {
      // This is checked before the 25% branch, so a boss that drops from above 50% to under 25% in
      // one turn casts case 6 first and the fatal spiral on a later turn.
      MustDone3 = true;
      BossAiDecision(6);
    }
    else if (HpPercentage() <= 25 && !MustDone4) // fatal spiral
    {
      MustDone4 = true;
      BossAiDecision(3);
    }
    else if (FirstTurn == true && SecondTurn == false || EachHpReduced(0, 20f))
    {
      // && binds before ||, so this fires on the scripted second turn, or on any turn where
      // EachHpReduced(0, 20f) returns true.
      BossAiDecision(6);
      if (SecondTurn == false)
        SecondTurn = true;
    }
    else if (_BattleTurn >= FatalSpiralTurn)
    {
      // Cleared before the cast so that a no-target retry through BossBehaviour does not pick this
      // branch again. The second clear undoes the increment SendCommandTarget makes, so the count
      // restarts at 0 after the spiral.
      _BattleTurn = 0;
      BossAiDecision(3);
      _BattleTurn = 0;
    }
    #region Chance Condition Here
    else if (BossCanSkill)
    {
      // When skills are ready and health is at or above 50%, rolls below 80 pick skill 0 and the
      // rest pick skill 1. Below 50% health, only rolls below 20 pick skill 0.
      if (HpPercentage() >= 50)
      {
        if (RollChance() < 80)
          BossAiDecision(2);
        else
          BossAiDecision(8);
      }
      else if (RollChance() < 20)
        BossAiDecision(2);
      else
        BossAiDecision(8);
    }
    else if (HpPercentage() >= 80)
    {
      if (RollChance() < 60)
      {
        BossAiDecision(1);
      }
      else
      {
        // RngCandidates draws one id from a weighted list, here 70 for case 4 and 20 for case 5.
        // The returned object is cast back to int.
        RngCandidates candidates = new RngCandidates();
        candidates.Add(new RngCandidate(4, 70f));
        candidates.Add(new RngCandidate(5, 20f));
        System.Collections.Generic.List<object> result = candidates.Execute(1);
        BossAiDecision((int)result[0]);
      }
    }
    else if (HpPercentage() < 80 && HpPercentage() >= 30)
    {
      if (RollChance() < 40)
      {
        BossAiDecision(1);
      }
      else
      {
        // Between 30% and 80% health, cases 4, 5, 7 and 10 carry equal weights of 30.
        RngCandidates candidates = new RngCandidates();
        candidates.Add(new RngCandidate(4, 30f));
        candidates.Add(new RngCandidate(5, 30f));
        candidates.Add(new RngCandidate(7, 30f));
        candidates.Add(new RngCandidate(10, 30f));
        System.Collections.Generic.List<object> result = candidates.Execute(1);
        BossAiDecision((int)result[0]);
      }
    }
    else if (HpPercentage() < 30)
    {
      if (RollChance() < 40)
      {
        BossAiDecision(1);
      }
      else
      {
        // Below 30% health, the same four cases share equal weights of 25.
        RngCandidates candidates = new RngCandidates();
        candidates.Add(new RngCandidate(4, 25f));
        candidates.Add(new RngCandidate(5, 25f));
        candidates.Add(new RngCandidate(7, 25f));
        candidates.Add(new RngCandidate(10, 25f));
        System.Collections.Generic.List<object> result = candidates.Execute(1);
        BossAiDecision((int)result[0]);
      }
    }
    else
    {
      BossAiDecision(1);
    }
    #endregion
  }

  public override void SkillOffenseAttack(Battler target, int indexSkill)
  {
    //indexSkill = Bad Fortune
    if (indexSkill == 1)
    {
      // Bad Fortune logs an Arcana Offense analytics event. For a living target, it then rolls
      // every debuff in the skill's BuffsChance list and forces health to 1.
      OffensiveBattleSkill _skill = character.GetOffensiveSkillByIndex(indexSkill);

      a_Dictionary["attackertype"] = BattlerType == BattlerType.Player ? "Player" : "Enemy";
      a_Dictionary["attackerid"] = Character._ID;
      a_Dictionary["arcanaid"] = _skill.IdSkill;
      a_Dictionary["targetto"] = "Player";
      Analytics.CustomEvent("Arcana Offense", a_Dictionary);

      if (!target.Health.IsDead)
      {
        for (int k = 0; k < _skill.BuffsChance.Count; k++)
        {
          ItemController._Instance.SetMagicSkillDebuff(target, _skill.BuffsChance[k].BuffEffect, _skill.BuffsChance[k].Chance);
        }

        target.ItemEvent = BuffEvent.ON_HITTED;
        target.OnHitShader();

        //override hp damage on player to become 1 hp left
        int number = (int)target.Health.Value - 1;
        // number is the health taken and is shown in the popup. A target at 250 health pops 249
        // and is left at 1; ReceiveDamage(0) runs after the value has already been set.
        target.Health.ChangeCurrentValue(1f);
        target.Character.ReceiveDamage(0);
        target.HealthHitPopUp(false);
        target.PopUp(number.ToString(), 2, false);
      }
    }
    else
    {
      // Every other skill index keeps the base Battler behaviour.
      base.SkillOffenseAttack(target, indexSkill);
    }
  }

  public void BossAiDecision(int id)
  {
    // Each try raises Act and a sent command resets it; a turn without a target ends in a guard.
    Act++;
    // Example: Act starts at 1, so tries raise it to 2 through 7 and six attempts run. The seventh
    // call sees 8, resets Act to 1 and guards.
    if (Act > 7)
    {
      Act = 1;
      _BattleAICommand.EnemyGuard(this);
      return;
    }
    // Ids map to slots as follows: 1 is the attack; 2 and 8 are skills 0 and 1; 3, 4, 5, 6, 7 and
    // 10 are magic slots 1 through 6. An id with no case does nothing beyond raising Act.
    switch (id)
    {
      case 1:
        //Attack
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
          // With no valid target, every case calls BossBehaviour again. It re-rolls, and the fixed
          // branches can pick the same case again until the try count in Act runs out.
          BossBehaviour();
        }
        break;
      case 2:
        //Arcana One Skill
        _Encounter.ComTypes = CommandTypes.SkillUlti;
        SetEncounterSkillTarget(0, _Encounter);
        _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
        if (_BattleAICommand.SelectedTargets.Count > 0)
        {
          SendCommandTarget(0);
          Act = 1;
        }
        else
        {
          BossBehaviour();
        }
        break;
      case 3:
        //Arcana Three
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
        //Arcana Four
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
        //Arcana Five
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
      case 6:
        //Arcana Six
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
      case 7:
        //Arcana Seven
        _Encounter.ComTypes = CommandTypes.Magic;
        _Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
        _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
        if (_BattleAICommand.SelectedTargets.Count > 0)
        {
          SendCommandTarget(5);
          Act = 1;
        }
        else
        {
          BossBehaviour();
        }
        break;
      case 8:
        //Arcana Two Skill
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
          BossBehaviour();
        }
        break;
      case 10:
        //Arcana Eight
        _Encounter.ComTypes = CommandTypes.Magic;
        _Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
        _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
        if (_BattleAICommand.SelectedTargets.Count > 0)
        {
          SendCommandTarget(6);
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
    // Takes the same steps as the magic cases of BossAiDecision for any slot but does not raise
    // Act itself. Its retry goes through BossBehaviour, whose picks do raise it.
    _Encounter.ComTypes = CommandTypes.Magic;
    _Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
    _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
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

  private void UniqueAITrigger(int value)
  {
    switch (value)
    {
      case 1:
        break;
    }
  }

  private void SendCommandTarget(int comValue)
  {
    // Every sent command, whatever its kind, moves the count toward FatalSpiralTurn.
    _BattleTurn++;
    _BattleAICommand.SendCommandToTarget(comValue, this);
  }

  private int RollChance()
  {
    int value = CalberixUtility.Random(1, 100);
    return value;
  }

  public override void CheckBossOnDeadCinematic()
  {
    EventManager.Instance.TriggerEvent(new Calberix.battle.CameraDeadCinematic(this, DeadCamera));
    // Cross-fades into the DEAD_CINEMATIC state over a 0.1 normalized transition, once the event
    // has passed the dead camera on.
    DeadCameraAnimator.CrossFade("DEAD_CINEMATIC", 0.1f);
  }
}
