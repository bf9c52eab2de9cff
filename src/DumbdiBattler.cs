/*
 * A boss battler that picks its action each turn from skill availability, its HP percentage and
 * random rolls, and sends the choice through the shared BattleAICommand. Each hit that deals
 * damage is halved while guarding and recorded per attacker, keeping only that attacker's largest
 * hit. SetBossUniqueBehaviour later deals each recorded amount back to that attacker and empties
 * the record. Its own magic attack computes damage for each living target and runs a per-magic
 * side effect: magic 2 drains the target's gauge, and magic 3 swaps health and gauge and deals no
 * damage. BossOnInit caches the command object, encounter and cameras, so it must run first.
 */
using Calberix.battle;
using Calberix.core;
using System.Collections.Generic;
using UnityEngine;

public class DumbdiBattler : Battler
{
	[Header("DUMBDI BATTLER")]
	BattleAICommand _BattleAICommand;

	Encounter _Encounter;

	int Act = 1;

	Transform CameraPreview;
	public Animator PreviewCameraAnimator;

	int _BattleTurn = 0;
	/// <summary>
	/// BossMagicDecision adds one before filtering targets and SendCommandTarget adds another, so a
	/// sent magic adds 2 and a sent attack or skill adds 1. Once it exceeds 7, BossBehaviour resets
	/// it and casts magic 3.
	/// </summary>
	int rawarontekTurn = 0;

	/// <summary>
	/// Holds one entry per attacker: that attacker's largest single hit since the last
	/// SetBossUniqueBehaviour, taken after guard halving.
	/// </summary>
	List<DamagedDatas> SantetData = new List<DamagedDatas>();

	Transform DeadCamera;
	public Animator DeadCameraAnimator;

	/// <summary>
	/// Read only in test mode when TestCase is not positive; a positive value is passed to
	/// BossMagicDecision as the magic to send.
	/// </summary>
	public int MagicDecision = 0;

	public override bool IsDeadShader()
	{
		return false;
	}

	public override void BossOnInit()
	{
		Battle.Instance.Controller.waitForCinematic = true;
		_BattleAICommand = Battle.Instance.battleAICommand;
		// The character must be an Encounter and the helper a BattleHelperBoss, or these casts
		// throw InvalidCastException.
		_Encounter = (Encounter)character;

		CameraPreview = ((BattleHelperBoss)_BattleHelper).PreviewAnimation;
		PreviewCameraAnimator = CameraPreview.GetComponent<Animator>();

		DeadCamera = ((BattleHelperBoss)_BattleHelper).DeadCinematic;
		DeadCameraAnimator = DeadCamera.GetComponent<Animator>();

		Act = 1;
	}

	public override Transform GetPreviewHelper()
	{
		return CameraPreview;
	}

	public override void SetBossUniqueBehaviour()
	{
		// Each recorded hit goes to the attacker's Character directly, not through its battler's
		// ReceiveDamage. The popup shows the amount rounded by Mathf.RoundToInt, so 12.5 shows as
		// 12.
		for (int i = 0; i < SantetData.Count; i++)
		{
			SantetData[i].attacker.Character.ReceiveDamage(SantetData[i].damage);
			SantetData[i].attacker.PopUp(Mathf.RoundToInt(SantetData[i].damage).ToString(), 0, true);

			GameObject v = BattlePoolingSystem.Instance.InstantiateAPS("CastingMagic");
			v.transform.position = SantetData[i].attacker.HitArea.position;
		}
		// Clearing the list means each recorded hit is returned only once.
		SantetData.Clear();
	}

	/// <summary>
	/// For each living target in turn: an evade roll, magic defense, element and critical modifiers
	/// and the anti-magic penalty, then the per-magic side effect before the damage is applied.
	/// </summary>
	public override void MagicAttack(int MagicID, List<Battler> targets)
	{
		float damagePower = 1.0f;
		float hitRate = Formula.GoodHitRate;
		var currentMagic = character.GetMagic(MagicID);   
		// Critical is rolled once per cast, so every target of the same cast shares it.
		bool wasCritical = CalberixUtility.Random(0, 100f) <= currentMagic.CritPercentage ? true : false;
		TimedHitState _state = TimedHitState.Good;

		float magAttack = Formula.GetMagAttack(BattlerAttribute[Attribute.MagicAttack], SecondaryBuff);
		float damagePercentage = 100.0f;
		for (int i = 0; i < targets.Count; ++i)
		{
			if (targets[i].BattlerState != BattlerState.Dead)
			{
				float perfectHitBonus = 0.0f;

				// _state is fixed at Good above, so the evade roll runs for each target.
				if (_state != TimedHitState.Perfect)
				{
					if (targets[i].RollEvademagic(this, currentMagic.HitPercentage, hitRate, perfectHitBonus))
					{
						targets[i].PopUp(CalberixBackend.Instance.GetLanguageData("L_Miss"), 6, false);
						continue;
					}
				}

				Battler currentTarget = targets[i];

				float magDef = Formula.GetmagDef(currentTarget.BattlerAttribute[Attribute.MagicDefense], currentTarget.SecondaryBuff);
				// When this battler is a player at battle position y 0, the target's magic defense
				// rises by a tenth, for example from 50 to 55.
				if (battlerType == BattlerType.Player && battlePosition.y == 0.0f)
					magDef = (magDef * 1.1f);

				float magDmg = Formula.GetMagDmg(magAttack, magDef, currentMagic);
				int resitantState;
				magDmg = Formula.Elements(currentMagic.Element, currentTarget.Character, magDmg, out resitantState);

				if (wasCritical)
					magDmg = Formula.GetCriticalDmg(magDmg, SecondaryBuff);
				magDmg *= damagePower;
				// With damagePower 1 and damagePercentage 100, these two steps leave the damage
				// unchanged.
				magDmg = ((float)damagePercentage / 100f) * magDmg;

				if (currentTarget.Character.IsAntiMagic)
					magDmg = Formula.CalculateAntiMagicPenalty(magDmg);

				Damage damage = new Damage(false, magDmg);
				// The side effect runs before any damage. For magic 3 the loop then skips the
				// weakness mark, damage, hit reaction, interrupt check and debuffs.
				ExecuteMagicBehaviour(MagicID, currentTarget);

				if (MagicID == 3)
					continue;

				currentTarget.SetMagicWeakness(currentMagic.Element);
				currentTarget.ReceiveDamage(damage, this, false, MagicID, damage.BaseDamage, false);

				if (magDmg > 0.0f)
				{
					currentTarget.HitState();
					currentTarget.OnHitShader();
				}

				currentTarget.ActionController.OnCheckInterrupt(this);

				// Debuffs are skipped only when the target has a TimedHit, is guarding and
				// defended with a Perfect state.
				if (currentTarget.TimedHit == null || currentTarget.BattlerState != BattlerState.Guard || (currentTarget.TimedHit.DefendHitState != TimedHitState.Perfect))
				{
					for (int j = 0; j < currentMagic.BuffEffect.Count; ++j)
						ItemController._Instance.SetMagicSkillDebuff(currentTarget, currentMagic.BuffEffect[j].BuffEffect, currentMagic.BuffEffect[j].Chance);
				}
			}
		}
	}

	/// <summary>
	/// Magic 1, and any id other than 2 or 3, has no side effect.
	/// </summary>
	void ExecuteMagicBehaviour(int MagicId,Battler target)
	{
		switch (MagicId)
		{
			case 1: 
				break;
			case 2:
				// This battler gains the target's gauge charge before the target's gauge is
				// lowered by 100 and its charge set to zero.
				UpdateGauge(target.GaugeCharge);

				target.UpdateGauge(-100);
				target.GaugeCharge = 0;
				target.PopUp(CalberixBackend.Instance.GetLanguageData("L_APDrain"), 5, true);

				break;	//Dragaine Drain
			case 3:
				//health
				float tempHealth = (target.Health.Value / target.Health.MaxValue) * 100;
				float tempGuage = target.GaugeCharge;

				target.Health.ChangeCurrentValue(target.Health.MaxValue * (tempGuage / 100));

				target.Character.ReceiveDamage(0);
				target.GaugeCharge = 0;
				target.UpdateGauge((int)tempHealth);
				target.PopUp(CalberixBackend.Instance.GetLanguageData("L_Exchange"), 5, true);
				break;   //HpMpTransfusion
		}
	}

	/// <summary>
	/// Damage whose base truncates to 0 (for example 0.7) only shows a block popup. Any other hit
	/// is halved while guarding, applied, and recorded for SetBossUniqueBehaviour.
	/// </summary>
	public override void ReceiveDamage(Damage damage, Battler attacker, bool isSkill, int magicId = 0, float trueDamage = 0, bool disableBlockPopup = false)
	{
		if ((int)damage.BaseDamage == 0)
		{
			if (!disableBlockPopup)
				PopUp(CalberixBackend.Instance.GetLanguageData("L_Block"), 2, damage.IsCritical);
		}
		else
		{
			HealthHitPopUp(true);
			if (battlerState == BattlerState.Guard)
				damage.BaseDamage = damage.BaseDamage / 2f;

			character.ReceiveDamage(damage.BaseDamage);

			// Records the amount after guard halving, so a guarded hit of 80 is stored as 40.
			addSelectionData(attacker, damage.BaseDamage);

			if (!isSkill)
				ItemController._Instance.ExecBuffOnHittedAndAttack(this, attacker, Mathf.RoundToInt(damage.BaseDamage), Mathf.RoundToInt(trueDamage), AttackType.Range);

			HealthHitPopUp(false);
			
			if (isSkill)
				DamageType = 0;

			PopUp(Mathf.RoundToInt(damage.BaseDamage).ToString(), 2, damage.IsCritical);
		}

		// This check runs after both the block path and the damage path.
		if (health.IsDead)
			CalberixSharedEvents.AnalyticDamageData(attacker, this, magicId, isSkill, ref a_Dictionary);
	}

	void addSelectionData(Battler bat, float damages)
	{
		// A new attacker, or an empty list, adds an entry. Otherwise that attacker's entry is
		// raised only by a larger hit, so hits of 40, 25 and 60 leave 60.
		if (SantetData.TrueForAll(x => x.attacker != bat) || SantetData.Count == 0)
		{
			SantetData.Add(new DamagedDatas(bat, damages));
		}
		else
		{
			for (int i = 0; i < SantetData.Count; i++)
			{
				if (SantetData[i].attacker == bat && SantetData[i].damage < damages)
				{
					SantetData[i].damage = damages;
				}
			}
		}
	}

	/// <summary>
	/// Current health as a percentage of max; for example, 450 of 900 gives 50.
	/// </summary>
	float ThisHpPercentage()
	{
		return (Health.Value / Health.MaxValue) * 100;
	}

	/// <summary>
	/// Checks run in order: test mode, skill ultimates by HP band, the forced magic 3 once
	/// rawarontekTurn exceeds 7, then attack or magic 1 or 2 by HP band.
	/// </summary>
	public override void BossBehaviour()
	{
		// A fresh list on each call, so retries from BossAiDecision and BossMagicDecision start
		// with no targets.
		_BattleAICommand.SelectedTargets = new List<Battler>();

		if (TestAI)
		{
			if (TestCase > 0)
			{
				BossAiDecision(TestCase);
			}
			else if (MagicDecision > 0)
			{
				BossMagicDecision(MagicDecision);
			}
			return;
		}

		if (BossCanSkill && ThisHpPercentage() >= 50)
		{
			// At or above 50% HP, a roll below 70 picks skill 0 (decision 2) and anything else
			// picks skill 1; below 50% HP the cutoff drops to 40.
			if (RollChance() < 70)
				BossAiDecision(2);
			else
				BossAiDecision(3);
		}
		else if (BossCanSkill && ThisHpPercentage() < 50)
		{
			if (RollChance() < 40)
				BossAiDecision(2);
			else
				BossAiDecision(3);
		}
		else if ((rawarontekTurn > 7))
		{
			rawarontekTurn = 0;
			BossMagicDecision(3);
		}
		else if (ThisHpPercentage() >= 70)
		{
			// A roll below 65 attacks. Otherwise a second roll below 60 (below 50 when HP is under
			// 70%) casts magic 1, and anything else casts magic 2.
			bool useAttack = RollChance() < 65;
			if (!useAttack)
			{
				int res = RollChance();
				if (res < 60)
					BossMagicDecision(1);
				else
					BossMagicDecision(2);
			}
			else
				BossAiDecision(1);
		}
		else if (ThisHpPercentage() < 70)
		{
			bool useAttack = RollChance() < 65;
			if (!useAttack)
			{
				int res = RollChance();
				if (res < 50)
					BossMagicDecision(1);
				else
					BossMagicDecision(2);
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
	/// Attack (1) calls BossBehaviour again when no target passes the filter. Skills (2, 3) guard
	/// instead, and reset _BattleTurn when sent. Charging (4) sends command 1 without filtering
	/// targets.
	/// </summary>
	public void BossAiDecision(int id)
	{

		switch (id)
		{
			case 1: //Attack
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
			case 2:
				_Encounter.ComTypes = CommandTypes.SkillUlti;
				SetEncounterSkillTarget(0, _Encounter);
				_BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
				if (_BattleAICommand.SelectedTargets.Count > 0)
				{
					SendCommandTarget(0);
					Act = 1;
					_BattleTurn = 0;
				}
				else { _BattleAICommand.EnemyGuard(this); }
				break;

			case 3:
				_Encounter.ComTypes = CommandTypes.SkillUlti;
				SetEncounterSkillTarget(1, _Encounter);
				_BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
				if (_BattleAICommand.SelectedTargets.Count > 0)
				{
					SendCommandTarget(1);
					Act = 1;
					_BattleTurn = 0;
				}
				else { _BattleAICommand.EnemyGuard(this); }
				break;

			case 4:
				_Encounter.ComTypes = CommandTypes.Charging;
				SendCommandTarget(1);
				break;

		}
	}

	void BossMagicDecision(int value)
	{
		// Counted before the target check, so an attempt that finds no target still counts. For
		// example, four sent magics bring the counter to 8, and the next turn without a skill
		// forces magic 3.
		rawarontekTurn++;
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

	void SendCommandTarget(int comValue)
	{
		// Both counters rise for every sent command, whatever its kind.
		_BattleTurn++;
		rawarontekTurn++;
		_BattleAICommand.SendCommandToTarget(comValue, this);
	}

	int RollChance()
	{
		// Result is used as a 1 to 100 percentage roll; the upper bound depends on
		// CalberixUtility.Random.
		int rndResults = CalberixUtility.Random(1, 100);
		return rndResults;
	}

	/// <summary>
	/// Fires the dead-camera event with the cached DeadCamera, then cross-fades its animator into
	/// the DEAD_CINEMATIC state.
	/// </summary>
	public override void CheckBossOnDeadCinematic()
	{
		EventManager.Instance.TriggerEvent(new CameraDeadCinematic(this, DeadCamera));
		DeadCameraAnimator.CrossFade("DEAD_CINEMATIC", 0.1f);
	}

	/// <summary>
	/// The fields are mutable so addSelectionData can raise an attacker's recorded damage in place.
	/// </summary>
	class DamagedDatas
	{
		public Battler attacker;
		public float damage;

		public DamagedDatas(Battler bat, float dam)
		{
			attacker = bat;
			damage = dam;
		}
	}
}
