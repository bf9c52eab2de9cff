/*
 * Holds an NPC duelist's animation-finished and ready-for-next-turn flags, both starting true. Its
 * methods toggle the flags and the two properties read them. Hit events are forwarded to the
 * DuelController.
 */
using UnityEngine;

public class NPCDuelerStatus : MonoBehaviour {
	public DuelController Controller;

	private bool _FinishAnimation = true;
	private bool _ReadyNextTurn = true;

	public bool IsFinishAnimation { get{ return _FinishAnimation; } }
	public bool IsReadyNextTurn { get{ return _ReadyNextTurn; } }

	public void StartAnimationState()
	{
		_FinishAnimation = false;
	}

	public void FinishAnimationState()
	{
		_FinishAnimation = true;
	}

	public void SendHitEvent()
	{
		Controller.FencingHitEvent ();
	}

	public void OnClashEvent()
	{
	}

	public void OnSlashEvent()
	{
	}

	public void OnPierceEvent()
	{
	}

	public void OnImpactEvent()
	{

	}

	public void OnJumpEvent()
	{
	}

	public void EnableWeaponTrail()
	{
	}

	public void DisableWeaponTrail()
	{
	}

	public void ReadyNextTurn()
	{
		_ReadyNextTurn = true;
	}

	public void NotReadyNextTurn()
	{
		_ReadyNextTurn = false;
	}
}
