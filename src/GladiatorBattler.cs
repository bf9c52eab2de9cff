/*
 * A boss battler that attacks a random target until _BattleTurn reaches 4, then tries its ultimate
 * on all targets, attacking or guarding when no target passes the filter. _BattleTurn starts at 1
 * in BossOnInit, rises with each sent command and is not reset in this class. So after three sent
 * attacks (1 to 4), every later turn tries the ultimate. BossOnInit caches the command object,
 * encounter and cameras, so it must run first.
 */
using Calberix.battle;
using Calberix.core;
using System.Collections.Generic;
using UnityEngine;

public class GladiatorBattler : Battler
{
	[Header("GLADIATOR")]
	BattleAICommand _BattleAICommand;

	Encounter _Encounter;

	int Act = 1;

	Transform CameraPreview;
	public Animator PreviewCameraAnimator;

	Transform DeadCamera;
	public Animator DeadCameraAnimator;

	int _BattleTurn = 0;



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

		Act = 1;
		_BattleTurn = 1;
	}


	/// <summary>
	/// Counts up on each turn check; sending the ultimate resets it to 1.
	/// </summary>
	public override void CheckBossOnEachTurn() => Act++;


	public override Transform GetPreviewHelper()
	{
		return CameraPreview;
	}

	public override void BossBehaviour()
	{
		_BattleAICommand.SelectedTargets = new List<Battler>();
		// With TestAI set, TestCase 1 forces the ultimate and any other value sends nothing.
		if (TestAI)
		{
			BossAiDecision(TestCase);
			return;
		}
		if (_BattleTurn >= 4)
		{
			Act++;
			BossAiDecision(1);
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
			case 1: //Execute
				_Encounter.ComTypes = CommandTypes.SkillUlti;
				_Encounter.attackTarget = AttackTarget.ALL_TARGET;
				_BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList);
				// When no target passes, falls back to LastAct, which attacks or guards.
				if (_BattleAICommand.SelectedTargets.Count > 0)
				{
					SendCommandTarget(0);
					Act = 1;
				}
				else { LastAct(_Encounter); }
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

	int RollChance()
	{
		int rndResults = CalberixUtility.Random(1, 100);
		return rndResults;
	}

	public override void CheckBossOnDeadCinematic()
	{
		EventManager.Instance.TriggerEvent(new CameraDeadCinematic(this, DeadCamera));
		DeadCameraAnimator.CrossFade("DEAD_CINEMATIC", 0.1f);
	}
}
