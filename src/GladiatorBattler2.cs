/*
 * A boss battler that uses its skill-0 ultimate whenever BossCanSkill allows. Otherwise it casts
 * magic 1 or 2 on a random target when a roll below 50 comes with health under 70% of max, and it
 * attacks a random target in all other cases. Decisions 2 and 3 map to magic commands 1 and 2.
 * When no target passes the filter, the ultimate falls back to LastAct, which attacks or guards,
 * and the magic decisions call BossBehaviour again, which rolls anew. BossOnInit caches the
 * command object, encounter and cameras, so it must run first.
 */
using Calberix.battle;
using Calberix.core;
using System.Collections.Generic;
using UnityEngine;

public class GladiatorBattler2 : Battler
{
	[Header("GLADIATOR2")]
	BattleAICommand _BattleAICommand;

	Encounter _Encounter;

	Transform CameraPreview;
	public Animator PreviewCameraAnimator;

	Transform DeadCamera;
	public Animator DeadCameraAnimator;

	int _BattleTurn = 0;

	bool _CalledOnce = false;

	bool Called1 = false;
	bool Called2 = false;
	bool Called3 = false;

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

		_BattleTurn = 1;
		_CalledOnce = false;
	}

	public override void CheckBossOnEachTurn()
	{
	}

	public override Transform GetPreviewHelper()
	{
		return CameraPreview;
	}

	public override void BossBehaviour()
	{
		_BattleAICommand.SelectedTargets = new List<Battler>();
		// With TestAI set, TestCase 1, 2 or 3 picks the decision directly and any other value
		// sends nothing.
		if (TestAI)
		{
			BossAiDecision(TestCase);
			return;
		}

		// Without a skill, a roll below 50 with, for example, 600 of 1000 health (under 700) casts
		// magic; otherwise it attacks.
		if(BossCanSkill)
		{
			BossAiDecision(1);
		}
		else if (RollChance() < 50 && health.Value < (health.MaxValue * 0.7f))
		{
			// Picks magic 2 or 3, assuming the upper bound of CalberixUtility.Random is exclusive.
			BossAiDecision(CalberixUtility.Random(2, 4));
		}
		else
		{
			LastAct(_Encounter);
		}
	}

	public void BossAiDecision(int id)
	{

		switch (id)
		{
			case 1: //Sava's Blessing
				
					_Encounter.ComTypes = CommandTypes.SkillUlti;
					SetEncounterSkillTarget(0, _Encounter);
					_BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
					if (_BattleAICommand.SelectedTargets.Count > 0)
					{
						SendCommandTarget(0);
						// Set when the ultimate is sent, and cleared only by BossOnInit.
						_CalledOnce = true;
					}
					else { LastAct(_Encounter); }
				break;
			
			case 2:
				_Encounter.ComTypes = CommandTypes.Magic;
				_Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
				_BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
				if (_BattleAICommand.SelectedTargets.Count > 0)
				{
					SendCommandTarget(1);
				}
				else { BossBehaviour(); }
				break;
			case 3:
				_Encounter.ComTypes = CommandTypes.Magic;
				_Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
				_BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
				if (_BattleAICommand.SelectedTargets.Count > 0)
				{
					SendCommandTarget(2);
				}
				else { BossBehaviour(); }
				break;

		}
	}

	void SendCommandTarget(int comValue)
	{
		_BattleTurn++;
		_BattleAICommand.SendCommandToTarget(comValue, this);
	}



	void LastAct(Encounter encounter)
	{
		_Encounter.ComTypes = CommandTypes.Attack;
		_Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
		_BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
		if (_BattleAICommand.SelectedTargets.Count > 0)
		{
			SendCommandTarget(1);
		}
		else //Last Choice when the Boss only left a Charming Effect --> GUARD
		{
			_BattleAICommand.EnemyGuard(this);
		}
	}

	#region HELPER
	

	
	/// <summary>
	/// BossBehaviour compares this 1-to-100 roll with 50.
	/// </summary>
	int RollChance()
	{
		int rndResults = CalberixUtility.Random(1, 100);
		return rndResults;
	}
	#endregion

	/// <summary>
	/// Fires the dead-camera event, then cross-fades its animator into the DEAD_CINEMATIC state.
	/// </summary>
	public override void CheckBossOnDeadCinematic()
	{
		EventManager.Instance.TriggerEvent(new CameraDeadCinematic(this, DeadCamera));
		DeadCameraAnimator.CrossFade("DEAD_CINEMATIC", 0.1f);
	}
}
