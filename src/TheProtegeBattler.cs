/*
 * Runs the Protege boss's turn choices and a timed elemental shield that blocks most damage.
 * SetBossUniqueBehaviour raises the shield and shows its particle, CheckBossOnEachTurn counts it
 * down and hides the particle, and the ReceiveDamage override checks the shield on every hit.
 * Light magic is the only hit that gets through, and it breaks the shield when it does.
 * BossBehaviour walks a priority chain of skill, attack, three one-shot charges tied to health
 * thresholds and two magic slots, with Act limiting retries in the same turn and _BattleTurn
 * counting sent commands toward the next ultimate. Resisted and broken shields are recorded as
 * facts in the party's world info.
 */
using Calberix.battle;
using Calberix.core;
using UnityEngine;

/// <summary>
/// Note:
/// This is static script, the entire code may be changed according the prototype needs.
/// </summary>
public class TheProtegeBattler : Battler
{
  [Header("THE PROTEGE")]
  private BattleAICommand _BattleAICommand;
  private Encounter _Encounter;
  private int Act;
  private Transform CameraPreview;
  public Animator PreviewCameraAnimator;
  private int _BattleTurn;
  private bool _CalledOnce;
  private Transform DeadCamera;
  public Animator DeadCameraAnimator;
  public int ElementResistActive; // while greater than 0, Protege can only be damaged by light element magic.
  /// <summary>
  /// One-shot flags for the charging branches at 70%, 50% and 25% health. Once set they stay set,
  /// so each threshold charges at most once.
  /// </summary>
  private bool firstCalled;
  private bool secondCalled;
  private bool thirdCalled;
  private ElementParticleInside _Particle;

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
    ElementResistActive = 0;
    _Particle = GetComponent<ElementParticleInside>();
    // The shield particle starts hidden because ElementResistActive starts at 0.
    _Particle.ParticleResist.SetActive(false);
  }

  public override Transform GetPreviewHelper()
  {
    return CameraPreview;
  }

  public override void CheckBossOnEachTurn()
  {
    if (_Encounter.Health.Value <= 0)
    {
      Battle.Instance.Controller.phase = BattlePhase.ForceEnd;
      // The zero set here is decremented and clamped back to 0 below, so a defeated boss also
      // loses its shield visual.
      ElementResistActive = 0;
    }

    // Example: SetBossUniqueBehaviour sets 3, and later checks give 2, then 1, then 0, where the
    // particle is hidden. The shield therefore lasts through three turn checks.
    ElementResistActive--;
    if (ElementResistActive <= 0)
    {
      ElementResistActive = 0;
      _Particle.ParticleResist.SetActive(false);
    }
  }

  public override void SetBossUniqueBehaviour()
  {
    ElementResistActive = 3;
    _Particle.ParticleResist.SetActive(true);
  }

  public override void ReceiveDamage(Damage damage, Battler attacker, bool isSkill, int magicId = 0, float trueDamage = 0, bool disableBlockPopup = false)
  {
    // While the shield is up, damage with no magic id is refused outright. The code records a
    // ProtegeResist fact, shows the resist popup and returns early, which also skips the death
    // analytics below.
    if (ElementResistActive > 0)
    {
      if (magicId <= 0)
      {
        PartyManager.Instance.WorldInfo.NewFact("ProtegeResist", 1);
        PopUp(CalberixBackend.Instance.GetLanguageData("L_ResistDamage"), 2, damage.IsCritical);
        return;
      }
      else
      {
        // Only the element of the attacker's magic is checked. Light breaks the shield at once,
        // even when the hit deals 0 damage, and the full BaseDamage is applied without the guard
        // halving or the on-hit item buffs of the unshielded path.
        Magic _magic = attacker.Character.GetMagic(magicId);
        if (_magic.Element == Element.Light)
        {
          HealthHitPopUp();
          ElementResistActive = 0;
          _Particle.ParticleResist.SetActive(false);
          character.ReceiveDamage(damage.BaseDamage);
          PartyManager.Instance.WorldInfo.NewFact("ProtegeResistBreak", 1);
          if ((int)damage.BaseDamage == 0)
          {
            if (!disableBlockPopup)
              PopUp(CalberixBackend.Instance.GetLanguageData("L_Block"), 2, damage.IsCritical);
          }
          else
          {
            HealthHitPopUp(false);
            if (isSkill) DamageType = 0;
            PopUp(Mathf.RoundToInt(damage.BaseDamage).ToString(), 2, damage.IsCritical);
          }
        }
        else
        {
          // Non-Light magic is resisted like a hit with no magic id, but this path falls through
          // to the analytics check.
          PartyManager.Instance.WorldInfo.NewFact("ProtegeResist", 1);
          PopUp(CalberixBackend.Instance.GetLanguageData("L_ResistDamage"), 2, damage.IsCritical);
        }
      }
    }
    else
    {
      if ((int)damage.BaseDamage == 0)
      {
        if (!disableBlockPopup)
          PopUp(CalberixBackend.Instance.GetLanguageData("L_Block"), 2, damage.IsCritical);
      }
      else
      {
        HealthHitPopUp();

        // Guarding halves the hit before it lands, so 30 becomes 15, and the item buffs and the
        // popup see the halved value.
        if (battlerState == BattlerState.Guard)
        {
          damage.BaseDamage = damage.BaseDamage / 2;
        }
        character.ReceiveDamage(damage.BaseDamage);

        // On-hit item buffs fire only for non-skill hits, and always report a Range attack with
        // the rounded damage and true damage.
        if (!isSkill)
          ItemController._Instance.ExecBuffOnHittedAndAttack(this, attacker,
            Mathf.RoundToInt(damage.BaseDamage), Mathf.RoundToInt(trueDamage), AttackType.Range);

        HealthHitPopUp(false);

        if (isSkill) DamageType = 0;
        PopUp(Mathf.RoundToInt(damage.BaseDamage).ToString(), 2, damage.IsCritical);
      }
    }

    //Record analytics if got killed
    if (health.IsDead)
    {
      // Runs after any hit that leaves health dead, including a Light hit that broke the shield.
      CalberixSharedEvents.AnalyticDamageData(attacker, this, magicId, isSkill, ref a_Dictionary);
    }
  }

  public override void BossBehaviour()
  {
    // A fresh list, so this try's Count checks see only its own filtering.
    _BattleAICommand.SelectedTargets = new System.Collections.Generic.List<Battler>();

    if (TestAI)
    {
      BossAiDecision(TestCase);
      return;
    }

    //Skill
    if (BossCanSkill && _BattleTurn >= 5 && Act <= 1)
    {
      Act++;
      BossAiDecision(1);
    }
    //Attack
    else if (RollChance() <= 50 && Act <= 2)
    {
      Act++;
      BossAiDecision(2);
    }
    //Charging
    else if (Act <= 3 && ElementResistActive == 0 && health.Value < health.MaxValue * 0.7f && !firstCalled)
    {
      // Charges only when no shield is active, Act allows it and health is below 70%. The 50% and
      // 25% branches below follow the same pattern with their own flags, so a boss that drops
      // below 25% at once meets the 70% branch first and the lower ones on later turns, when their
      // conditions hold.
      Act++;
      firstCalled = true;
      BossAiDecision(3);
    }
    else if (Act <= 3 && ElementResistActive == 0 && health.Value < health.MaxValue * 0.5f && !secondCalled)
    {
      Act++;
      secondCalled = true;
      BossAiDecision(3);
    }
    else if (Act <= 3 && ElementResistActive == 0 && health.Value < health.MaxValue * 0.25f && !thirdCalled)
    {
      Act++;
      thirdCalled = true;
      BossAiDecision(3);
    }
    //Magic
    else if (RollChance() < 50 && Act <= 4 && !_CalledOnce)
    {
      // Magic slot 1 is offered only until an ultimate has been sent, because case 1 sets
      // _CalledOnce. After that the chain goes on to the slot 2 roll.
      Act++;
      BossAiDecision(4);
    }
    //Magic
    else if (RollChance() < 50 && Act <= 5)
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
          _CalledOnce = true;
        }
        else
        {
          LastAct(_Encounter);
        }
        break;
      case 2:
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
          // A failed attack re-enters the chain with Act raised, so starting from Act 1 there are
          // at most two attack tries before the retry moves on to charging or magic.
          BossBehaviour();
        }
        break;
      case 3:
        //Charging
        _Encounter.ComTypes = CommandTypes.Charging;
        // Charging sends slot 1 without filtering targets first.
        SendCommandTarget(1);
        break;
      case 4:
        //Magic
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
      case 5:
        //Magic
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
    }
  }

  private void SendCommandTarget(int comValue)
  {
    _BattleTurn++;
    _BattleAICommand.SendCommandToTarget(comValue, this);
  }

  private void LastAct(Encounter encounter)
  {
    // Act is reset only when an attack is sent; a guard leaves it at its raised value.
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

  private int RollChance()
  {
    int value = CalberixUtility.Random(1, 100);
    return value;
  }

  public override void CheckBossOnDeadCinematic()
  {
  }
}
