/*
 * A boss battler whose shield cuts each hit that deals damage to a third until a magic of
 * Element.Lighting strikes it. That hit opens the shield for two turn checks and hides the resist
 * particle, and CheckBossOnEachTurn counts back down and restores both. Each turn it uses random
 * rolls to choose between self-targeted items triggered by EachHpReduced, skill ultimates, magic
 * and a plain attack, and sends the choice through the shared BattleAICommand. BossOnInit caches
 * the command object, the encounter, the cameras and an ElementParticleInside on the same object,
 * so it must run first.
 */
using Calberix.battle;
using Calberix.core;
using System.Collections.Generic;
using UnityEngine;

public class FensrigaBattler : Battler
{
	[Header("FENSRIGA")]
	BattleAICommand _BattleAICommand;

	Encounter _Encounter;

	int Act = 1;

	Transform CameraPreview;
	public Animator PreviewCameraAnimator;

	int _BattleTurn = 0;

	Transform DeadCamera;
	public Animator DeadCameraAnimator;

	bool TwiceTurn = false;

	ElementParticleInside _Particle;
	/// <summary>
	/// Remaining turn checks with the shield open; 0 means incoming damage is cut to a third.
	/// </summary>
	int DeactiveShield = 0;

	public override bool IsDeadShader()
	{
		return false;
	}

	public override void BossOnInit()
	{
		Battle.Instance.Controller.waitForCinematic = true;
		_BattleAICommand = Battle.Instance.battleAICommand;
		_Encounter = (Encounter)character;

		CameraPreview = ((BattleHelperBoss)_BattleHelper).PreviewAnimation;
		PreviewCameraAnimator = CameraPreview.GetComponent<Animator>();

		DeadCamera = ((BattleHelperBoss)_BattleHelper).DeadCinematic;
		DeadCameraAnimator = DeadCamera.GetComponent<Animator>();

		_Particle = GetComponent<ElementParticleInside>();
		// Shown at start because DeactiveShield begins at 0, which means the shield is up.
		_Particle.ParticleResist.SetActive(true);
		Act = 1;
	}

	public override Transform GetPreviewHelper()
	{
		return CameraPreview;
	}

	/// <summary>
	/// A Lighting hit sets the count to 2. The first check leaves 1 with the shield still open; the
	/// second reaches 0, shows the particle and sets Channeling, and every later check at 0 sets
	/// Channeling again.
	/// </summary>
	public override void CheckBossOnEachTurn() {
		DeactiveShield--;
		if (DeactiveShield <= 0)
		{
			DeactiveShield = 0;
			battlerState = BattlerState.Channeling;
			_Particle.ParticleResist.SetActive(true);
		}
	}

	public override void SetBossUniqueBehaviour() {
		DeactiveShield = 2;
		_Particle.ParticleResist.SetActive(false);
	}

	public override void ReceiveDamage(Damage damage, Battler attacker, bool isSkill, int magicId = 0, float trueDamage = 0, bool disableBlockPopup = false)
	{
		// Checked before the damage is applied, so the Lighting hit that opens the shield is
		// itself taken in full.
		if (magicId > 0)
		{
			Magic magReceived = attacker.Character.GetMagic(magicId);
			if (magReceived.Element == Element.Lighting)
			{
				SetBossUniqueBehaviour();
			}
		}

		// Base damage that truncates to 0 shows only a block popup.
		if ((int)damage.BaseDamage == 0)
		{
			if (!disableBlockPopup)
				PopUp(CalberixBackend.Instance.GetLanguageData("L_Block"), 2, damage.IsCritical);
		}
		else
		{
			HealthHitPopUp(true);
			// While the shield is up, a hit of 90 becomes 30.
			if (DeactiveShield <= 0)
				damage.BaseDamage = damage.BaseDamage / 3;

			character.ReceiveDamage(damage.BaseDamage);

			if (!isSkill)
				ItemController._Instance.ExecBuffOnHittedAndAttack(this, attacker, Mathf.RoundToInt(damage.BaseDamage), Mathf.RoundToInt(trueDamage), AttackType.Range);

			HealthHitPopUp(false);

			if (isSkill)
				DamageType = 0;

			PopUp(Mathf.RoundToInt(damage.BaseDamage).ToString(), 2, damage.IsCritical);
		}

		if (health.IsDead)
			CalberixSharedEvents.AnalyticDamageData(attacker, this, magicId, isSkill, ref a_Dictionary);
	}

	/// <summary>
	/// Checks run in order: test mode, the first EachHpReduced trigger (decision 4), skill
	/// ultimates by HP band, the second trigger (decision 5), then attack or magic by HP band.
	/// Between 30% and 50% HP, with no trigger and no skill, it always attacks.
	/// </summary>
	public override void BossBehaviour()
	{
		_BattleAICommand.SelectedTargets = new List<Battler>();

		if (TestAI)
		{
			BossAiDecision(TestCase);
			return;
		}

		if (EachHpReduced(0, 20))
		{
			BossAiDecision(4);
		}
		else if (BossCanSkill && HpPercentage() >= 50)
		{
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
		else if (EachHpReduced(1, 30))
		{
			BossAiDecision(5);
		}
		else if (HpPercentage() >= 50)
		{
			// A roll below 50 attacks. Otherwise a second roll picks magic 1 below 20, magic 2
			// below 60, and magic 3 for anything else.
			bool isAttack = RollChance() < 50;
			if (!isAttack)
			{
				int hpRoll = RollChance();
				if (hpRoll < 20)
					BossAiDecision(7);
				else if (hpRoll < 60)
					BossAiDecision(8);
				else
					BossAiDecision(9);
			}
			else
				BossAiDecision(1);


		}
		else if (HpPercentage() < 30)
		{
			// Under 30% HP it attacks only on a roll below 30, and the magic 1 cutoff rises from
			// 20 to 30.
			bool isAttack = RollChance() < 30;
			if (!isAttack)
			{
				int hpRoll = RollChance();
				if (hpRoll < 30)
					BossAiDecision(7);
				else if (hpRoll < 60)
					BossAiDecision(8);
				else
					BossAiDecision(9);
			}
			else
				BossAiDecision(1);
		}
		else
		{
			BossAiDecision(1);
		}
	}

	/// <summary>
	/// Decisions 4 and 5 target only this battler and send item commands 1 and 2 without filtering.
	/// Decisions 7, 8 and 9 send magic 1, 2 and 3, and call BossBehaviour again when no target
	/// passes the filter. Any other id sends nothing.
	/// </summary>
	public void BossAiDecision(int id)
	{

		switch (id)
		{
			case 1: 
				_Encounter.ComTypes = CommandTypes.Attack;
				_Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
				_BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
				if (_BattleAICommand.SelectedTargets.Count > 0)
				{
					SendCommandTarget(1);
					Act = 1;
				}
				else { BossBehaviour(); }
				break;
			case 2: // Doom Ultimate
				_Encounter.ComTypes = CommandTypes.SkillUlti;
				SetEncounterSkillTarget(0, _Encounter);
				_BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
				if (_BattleAICommand.SelectedTargets.Count > 0)
				{
					SendCommandTarget(0);
					Act = 1;
					// Only this ultimate resets _BattleTurn; the skill-1 ultimate below does not.
					_BattleTurn = 0;
				}
				else { _BattleAICommand.EnemyGuard(this); }
				break;

			case 3: // Shield Ultimate
				_Encounter.ComTypes = CommandTypes.SkillUlti;
				SetEncounterSkillTarget(1, _Encounter);
				_BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
				if (_BattleAICommand.SelectedTargets.Count > 0)
				{
					SendCommandTarget(1);
					Act = 1;
				}
				else { _BattleAICommand.EnemyGuard(this); }
				break;

			case 4: // Shield
				_Encounter.ComTypes = CommandTypes.Item;
				_Encounter.attackTarget = AttackTarget.SELF_TARGET;
				_BattleAICommand.SelectedTargets.Add(this);
				SendCommandTarget(1);
				Act = 1;
				break;

			case 5: // Doom
				_Encounter.ComTypes = CommandTypes.Item;
				_Encounter.attackTarget = AttackTarget.SELF_TARGET;
				_BattleAICommand.SelectedTargets.Add(this);
				SendCommandTarget(2);
				Act = 1;
				break;
			case 7: // Corruption Magic
				_Encounter.ComTypes = CommandTypes.Magic;
				_Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
				_BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
				if (_BattleAICommand.SelectedTargets.Count > 0)
				{
					SendCommandTarget(1);
					Act = 1;
				}
				else { BossBehaviour(); }
				break;
			case 8: // Charmeless Magic
				_Encounter.ComTypes = CommandTypes.Magic;
				_Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
				_BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
				if (_BattleAICommand.SelectedTargets.Count > 0)
				{
					SendCommandTarget(2);
					Act = 1;
				}
				else { BossBehaviour(); }
				break;

			case 9: // Poisoned Magic
				_Encounter.ComTypes = CommandTypes.Magic;
				_Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
				_BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
				if (_BattleAICommand.SelectedTargets.Count > 0)
				{
					SendCommandTarget(3);
					Act = 1;
				}
				else { BossBehaviour(); }
				break;

		}
	}

	void BossMagicDecision(int value)
	{
		_Encounter.ComTypes = CommandTypes.Magic;
		_Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
		_BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
		if (_BattleAICommand.SelectedTargets.Count > 0)
		{
			SendCommandTarget(value);
			Act = 1;
		}
		else { BossBehaviour(); }
	}
	/// <summary>
	/// Sends the same self-targeted item command as decisions 4 and 5, with the item chosen by
	/// value.
	/// </summary>
	void BosItemDecision(int value)
	{
		_Encounter.ComTypes = CommandTypes.Item;
		_Encounter.attackTarget = AttackTarget.SELF_TARGET;
		Act = 1;
		_BattleAICommand.SelectedTargets.Add(this);
		SendCommandTarget(value);
	}
	void SendCommandTarget(int comValue)
	{
		_BattleTurn++;
		_BattleAICommand.SendCommandToTarget(comValue, this);
	}

	int RollChance()
	{
		int rndResults = CalberixUtility.Random(1, 100);
		return rndResults;
	}

	/// <summary>
	/// Fires the dead-camera event, then cross-fades its animator into the DEAD_CINEMATIC state.
	/// </summary>
	public override void CheckBossOnDeadCinematic() 
	{
		EventManager.Instance.TriggerEvent(new CameraDeadCinematic(this, DeadCamera));
		DeadCameraAnimator.CrossFade("DEAD_CINEMATIC", 0.1f);
	}
}
