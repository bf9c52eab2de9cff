/*
 * Starts a fencing match when an object with a detected tag collides with this NPC. If activation
 * is needed, it listens for EnterTrigger while contact lasts and then raises a FencingGameEvent
 * with true. Otherwise it clears ActivateTrigger, fades the screen out, disables any AI rig and
 * resets the animator. After the fade it raises a FencingGameEvent with false and deactivates
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;

public class FencingTrigger : WorldTrigger
{
	public Transform TeleLocation;
	private GameObject canvas;
	public string npcID;

	private List<GameObject> btnBattleTrainer = new List<GameObject>();

	[HideInInspector]
	public bool ActivateTrigger = true;

	private void OnCollisionEnter(Collision coll)
	{
		if (!ActivateTrigger)
			return;
		
		if(System.Array.Exists(collTagsDetection, x => coll.gameObject.tag == x))
		{
			_ObjectOnTrigger = coll.gameObject;

			// Listeners are added on every enter and removed on exit or when the battle starts.
			if (NeedActivate) {
				EventManager.Instance.AddListener<EnterTrigger> (EnterBattle);
				EventManager.Instance.AddListener<ExitTrigger> (DeactivateBattleTrainerUI);
			} else {
				// Cleared so that later collisions, and the exit handler, do nothing after the
				// automatic start.
				ActivateTrigger = false;
				WorldSceneManager._Instance.ScreenFader.OnFadeOut += WaitForFadeOut;
				WorldSceneManager._Instance.ScreenFader.EndScene ();

                RAIN.Core.AIRig rig = GetComponentInChildren<RAIN.Core.AIRig>();
                if (rig != null)
                {
                    rig.enabled = false;
                }
				GetComponentInChildren<Animator> ().SetInteger ("Action", 0);
			}
		}
	}

	private void OnCollisionExit(Collision coll)
	{
		if (!ActivateTrigger)
			return;
		
		if(System.Array.Exists(collTagsDetection, x => coll.gameObject.tag == x))
		{
			EventManager.Instance.RemoveListener<EnterTrigger> (EnterBattle);
			EventManager.Instance.RemoveListener<ExitTrigger> (DeactivateBattleTrainerUI);
		}
	}

	private void EnterBattle(EnterTrigger e)
	{
		// Both listeners are removed first, so one EnterTrigger starts only one match.
		EventManager.Instance.RemoveListener<EnterTrigger> (EnterBattle);
		EventManager.Instance.RemoveListener<ExitTrigger> (DeactivateBattleTrainerUI);
		// Falls back to this object's own transform when no teleport location is set.
		EventManager.Instance.TriggerEvent(new FencingGameEvent(npcID, true, TeleLocation == null?transform:TeleLocation));
	}

	private void EnterBattle()
	{
		EventManager.Instance.TriggerEvent(new FencingGameEvent(npcID, false, TeleLocation == null?transform:TeleLocation));
		gameObject.SetActive (false);
	}

	private void DeactivateBattleTrainerUI(ExitTrigger e)
	{
		
	}

	private void WaitForFadeOut()
	{
		// Unsubscribes first so this runs once per fade. The screen fades back in as the match
		// starts.
		WorldSceneManager._Instance.ScreenFader.OnFadeOut -= WaitForFadeOut;
		WorldSceneManager._Instance.ScreenFader.StartScene ();
		EnterBattle ();
	}

	public void ExecuteDeadAnimation()
	{
		GetComponent<Animator> ().SetInteger ("Action", 1);
	}
}
