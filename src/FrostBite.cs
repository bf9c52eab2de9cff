/*
 * Runs a timed chain of frost stages against the current player and broadcasts each stage as a
 * FrostBiteEvent. StartFrostBite waits a delay and then calls DoEffect. DoEffect announces the
 * current stage and, after that stage's Time, either sends damage or moves on to the next stage.
 * Stop restores the walk and run speeds cached in Awake, clears ForceWalk and cancels every
 * pending Invoke and coroutine. Battle, cutscene and player events stop the chain or restart it.
 */
using UnityEngine;
using System;
using System.Collections;
using Calberix;
using Calberix.battle;
using Calberix.core;

public class FrostBite : MonoBehaviour
{
	[Serializable]
	public class FrostEffect
	{
		public float Time;
		public float FirstSpriteTime;
		public bool DamageAtEnd;
		public bool ForceWalk;
		public float DamageValue;
	}
	/// <summary>
	/// Needs at least one entry, because every step indexes Effects[CurrentIndex].
	/// </summary>
	public FrostEffect[] Effects;
	int CurrentIndex;
	PlayerController controller;
	float _runSpeed;
	float _walkSpeed;
	/// <summary>
	/// Set to true as soon as a start is requested, even during the delay, so CheckPlayer and
	/// AfterBattleCheck don't start a second chain.
	/// </summary>
	bool frostBiteActive;

	void Awake()
	{
		controller = AreaController.Instance.CurrPlayer.GetComponent<PlayerController>();
		_runSpeed = controller.runSpeed;
		_walkSpeed = controller.walkSpeed;
	}
	void OnEnable ()
	{
		if (EventManager.Instance != null)
		{
			EventManager.Instance.AddListener<StartFrostBiteEvent>(StartFrostBiteListener);
			EventManager.Instance.AddListener<OpenBattleEvent>(OpenBattleListener);
			EventManager.Instance.AddListener<BattleEndEvent>(CloseBattleListener);
			EventManager.Instance.AddListener<PlayerEnabled>(CheckPlayer);
			EventManager.Instance.AddListener<CutsceneStartedEvent>(StartCutscene);
		}

	}
	void OnDisable()
	{
		if (EventManager.Instance != null)
		{
			EventManager.Instance.RemoveListener<StartFrostBiteEvent>(StartFrostBiteListener);
			EventManager.Instance.RemoveListener<OpenBattleEvent>(OpenBattleListener);
			EventManager.Instance.RemoveListener<BattleEndEvent>(CloseBattleListener);
			EventManager.Instance.RemoveListener<PlayerEnabled>(CheckPlayer);
			EventManager.Instance.RemoveListener<CutsceneStartedEvent>(StartCutscene);
		}
	}

	void StartCutscene(CutsceneStartedEvent e)
	{
		Stop();
	}

	void StartFrostBiteListener(StartFrostBiteEvent e)
	{
		if(AreaController.Instance.CurrPlayer.activeInHierarchy)
		{
			// Stop must run first: its CancelInvoke and StopAllCoroutines would otherwise kill a
			// chain that had just been started. An event with stop set only stops.
			Stop();
			if(!e.stop)
				StartFrostBite();
		}
	}
	void OpenBattleListener(OpenBattleEvent e)
	{
		Stop();
	}
	void CloseBattleListener(BattleEndEvent e)
	{
		StartCoroutine(AfterBattleCheck());
	}
	IEnumerator AfterBattleCheck()
	{
		// One second after a battle ends, the chain restarts at stage 0 with a 1 second delay, but
		// only if the player is active and no chain is flagged as running.
		yield return new WaitForSeconds(1f);
		if(AreaController.Instance.CurrPlayer.activeInHierarchy && !frostBiteActive)
		{
			Stop();
			StartFrostBite(1,0);
		}
	}

	void CheckPlayer(PlayerEnabled e)
	{
		if (e.Active && !frostBiteActive)
		{
			StartFrostBite(1);
		}
	}

	public void StartFrostBite(float Delay = 0f, int index = 0)
	{
		frostBiteActive = true;
		StartCoroutine(StartEffect(Delay, index));
	}
	IEnumerator StartEffect(float Delay, int index = 0)
	{
		yield return new WaitForSeconds(Delay);
		CurrentIndex = index;
		DoEffect();
	}
	void DoDamage()
	{
		EventManager.Instance.TriggerEvent(new FrostBiteEvent(Effects[CurrentIndex],true));
		// Only at the last stage does damage schedule DoEffect again after Time, so the final
		// stage keeps cycling between announce and damage. At earlier stages nothing further is
		// scheduled from here.
		if(CurrentIndex >= Effects.Length-1)
		{
			Invoke("DoEffect", Effects[CurrentIndex].Time);
		}
	}
	void DoEffect()
	{
		ExecuteEffect();
		if(Effects[CurrentIndex].DamageAtEnd)
		{
			Invoke("DoDamage", Effects[CurrentIndex].Time);
		}else
			Invoke("ChangeEffect", Effects[CurrentIndex].Time);
	}
	void ChangeEffect()
	{
		// The index stops at the last entry. With 3 stages the order is 0, 1, 2, 2, 2 and so on.
		if(CurrentIndex < Effects.Length-1)
			CurrentIndex++;
		DoEffect();
	}
	public void Stop()
	{
		EventManager.Instance.TriggerEvent(new FrostBiteResetEvent(0));
		frostBiteActive = false;
		CurrentIndex = 0;
		CancelInvoke();
		StopAllCoroutines();
		// Puts back the speeds read from the controller in Awake.
		controller.walkSpeed = _walkSpeed;
		controller.runSpeed = _runSpeed;
		controller.ForceWalk = false;
	}


	void ExecuteEffect()
	{
		EventManager.Instance.TriggerEvent(new FrostBiteEvent(Effects[CurrentIndex]));
	}
}
