/*
 * Chooses each turn's action for the Sir Callahan boss and sets up its preview and death cameras.
 * BossOnInit caches the shared AI command object, the encounter and both camera animators.
 * BossBehaviour then walks a priority chain and raises Act on each pick, and BossAiDecision sets
 * the encounter's command type and target rule, filters targets into SelectedTargets and sends the
 * command through SendCommandTarget. Act and _BattleTurn carry state across calls: Act limits
 * which branches a retry in the same turn may take, and _BattleTurn counts sent commands so the
 * ultimate skills wait for enough turns. LastAct is the fallback, which attacks a random target or
 * guards.
 */
using Calberix.battle;
using Calberix.core;
using UnityEngine;

/// <summary>
/// Note:
/// This is static script, the entire code may be changed according the prototype needs.
/// </summary>
public class SirCallahanBattler : Battler
{
  [Header("SIR CALLAHAN")]
  private BattleAICommand _BattleAICommand;
  private Encounter _Encounter;
  /// <summary>
  /// Try counter for the current turn, starting at 1. Each branch of BossBehaviour needs Act at or
  /// below its own limit and raises it, so a retry in the same turn can only move to later
  /// branches. A sent command puts it back to 1.
  /// </summary>
  private int Act;
  private Transform CameraPreview;
  public Animator PreviewCameraAnimator;
  /// <summary>
  /// Number of commands sent since the last ultimate skill. SendCommandTarget raises it, and cases
  /// 1 and 2 reset it to 0.
  /// </summary>
  private int _BattleTurn;
  private Transform DeadCamera;
  public Animator DeadCameraAnimator;
  private bool _CalledOnce;

  public override void BossOnInit()
  {
    _BattleAICommand = Battle.Instance.battleAICommand;
    _Encounter = character as Encounter;
    // The direct cast throws InvalidCastException if the helper is not a BattleHelperBoss, so this
    // battler needs a boss helper that holds both the preview and the dead-cinematic transforms.
    CameraPreview = ((BattleHelperBoss)_BattleHelper).PreviewAnimation;
    PreviewCameraAnimator = CameraPreview.GetComponent<Animator>();
    DeadCamera = ((BattleHelperBoss)_BattleHelper).DeadCinematic;
    DeadCameraAnimator = DeadCamera.GetComponent<Animator>();
    _CalledOnce = false;
    Act = 1;
  }

  public override Transform GetPreviewHelper()
  {
    return CameraPreview;
  }

  public override void CheckBossOnEachTurn()
  {
    // Only a BossUnique encounter with no health left switches the battle to ForceEnd, which pairs
    // with IsForceEnd returning true.
    if (_Encounter.enemyType == EnemyType.BossUnique && _Encounter.Health.Value <= 0)
    {
      Battle.Instance.Controller.phase = BattlePhase.ForceEnd;
    }
    return;
  }

  public override bool IsDeadShader()
  {
    return false;
  }

  public override bool IsForceEnd()
  {
    return true;
  }

  public override void BossBehaviour()
  {
    // A fresh list, so the Count checks in BossAiDecision see only the targets filtered for this
    // try.
    _BattleAICommand.SelectedTargets = new System.Collections.Generic.List<Battler>();

    // TestAI skips the chain and runs TestCase directly, and a failed test case ends in LastAct
    // rather than a retry.
    if (TestAI)
    {
      BossAiDecision(TestCase);
      return;
    }

    //Skill
    if (BossCanSkill && _BattleTurn >= 5 && Act <= 1)
    {
      // Example: with Act at 1, this branch sends skill 0 once five commands have gone out since
      // the last ultimate. The HP branch needs only three commands, but health must be at or below
      // half of MaxValue.
      Act++;
      BossAiDecision(1);
    }
    // Skill when HP <= 50%
    else if (BossCanSkill && _BattleTurn >= 3 && health.Value <= health.MaxValue * 0.5f && Act <= 2)
    {
      Act++;
      BossAiDecision(2);
    }
    //Item
    else if (RollChance() <= 20 && Act <= 4)
    {
      // Each of the three random branches draws its own roll, so a failed roll here does not
      // decide the next branch.
      Act++;
      BossAiDecision(3);
    }
    //Magic Fire
    else if (RollChance() < 40 && Act <= 5)
    {
      Act++;
      BossAiDecision(4);
    }
    //Magic Fire 2
    else if (RollChance() < 40 && Act <= 6)
    {
      Act++;
      BossAiDecision(5);
    }
    else
    {
      LastAct(_Encounter);
    }
  }

  private void BossAiDecision(int id)
  {
    switch (id)
    {
      case 1:
        //Skill
        _Encounter.ComTypes = CommandTypes.SkillUlti;
        SetEncounterSkillTarget(0, _Encounter);
        _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
        if (_BattleAICommand.SelectedTargets.Count > 0)
        {
          SendCommandTarget(0);
          Act = 1;
          _BattleTurn = 0;
        }
        else
        {
          // No valid target re-enters BossBehaviour with Act already raised, so the retry falls to
          // a later branch and cannot loop on this one; test mode falls to LastAct instead.
          if (TestAI) LastAct(_Encounter); else BossBehaviour();
        }
        break;
      case 2:
        //Skill
        _Encounter.ComTypes = CommandTypes.SkillUlti;
        SetEncounterSkillTarget(1, _Encounter);
        _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
        if (_BattleAICommand.SelectedTargets.Count > 0)
        {
          SendCommandTarget(1);
          Act = 1;
          _BattleTurn = 0;
        }
        else
        {
          if (TestAI) LastAct(_Encounter); else BossBehaviour();
        }
        break;
      case 3:
        //Item
        _Encounter.ComTypes = CommandTypes.Item;
        _Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
        _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
        if (_BattleAICommand.SelectedTargets.Count > 0)
        {
          SendCommandTarget(1);
          Act = 1;
        }
        else
        {
          if (TestAI) LastAct(_Encounter); else BossBehaviour();
        }
        break;
      case 4:
        //Magic Fire 1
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
          // The magic cases skip the retry and go straight to the fallback attack.
          LastAct(_Encounter);
        }
        break;
      case 5:
        //Magic Fire 2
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
      case 6:
        //Magic Fire 3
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

  private void SendCommandTarget(int comValue)
  {
    // Every sent command counts toward the totals the skill branches wait on, fallback attacks
    // included.
    _BattleTurn++;
    _BattleAICommand.SendCommandToTarget(comValue, this);
  }

  private void LastAct(Encounter encounter)
  {
    // Reset first, so the next turn starts the chain from the top whether this call attacks or
    // guards.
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
      // When not even a plain attack has a target, the boss guards instead.
      _BattleAICommand.EnemyGuard(this);
    }
  }

  private int RollChance()
  {
    int value = CalberixUtility.Random(1, 100);
    return value;
  }

  public override void CheckBossOnDeadCinematic()
  {
    EventManager.Instance.TriggerEvent(new Calberix.battle.CameraDeadCinematic(this, DeadCamera));
    // Cross-fades the dead-camera Animator into its DEAD_CINEMATIC state over a 0.1 normalized
    // transition, after the event has passed the camera transform on.
    DeadCameraAnimator.CrossFade("DEAD_CINEMATIC", 0.1f);
  }
}
