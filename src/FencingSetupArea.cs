/*
 * Hosts the fencing minigame in an area and switches the world into and out of it through events.
 * A FencingGameEvent hides the listed NPCs, teleports the player and the battler, and starts
 * either an endless run through the round controller or a single match. It then shows the minigame
 * and hides the player in a sequence state. A FencingEndEvent reports the round controller's score
 * as the minigame result. A CloseFencingEvent restores the NPCs, the player and normal control,
 * hides the minigame and fades the screen in.
 */
using UnityEngine;
using System.Collections.Generic;

public class FencingSetupArea : MonoBehaviour {	
	[SerializeField] GameObject MinigamePrefab;

	public GameObject MinigameBattle;
	public GameObject PlayerLeader;
	public List<GameObject> ListDisabledNPC;
	[SerializeField] FencingRoundController FencingRound;

	private void OnEnable()
	{
		EventManager.Instance.AddListener<FencingGameEvent>(FencingEventHandler);
		EventManager.Instance.AddListener<FencingEndEvent>(FencingEndEventHandler);
		EventManager.Instance.AddListener<CloseFencingEvent>(FencingCloseEventHandler);
	}

	private void OnDisable()
	{
		if(EventManager.Instance)
		{
			EventManager.Instance.RemoveListener<FencingGameEvent >(FencingEventHandler);
			EventManager.Instance.RemoveListener<FencingEndEvent>(FencingEndEventHandler);
			EventManager.Instance.RemoveListener<CloseFencingEvent>(FencingCloseEventHandler);
		}
	}

	void Start()
	{
		// The prefab is instantiated once, under this object and inactive, only if no minigame
		// object was assigned.
		if (MinigameBattle == null && MinigamePrefab != null) {
			MinigameBattle = Instantiate (MinigamePrefab);
			MinigameBattle.transform.SetParent (transform, false);
			MinigameBattle.SetActive (false);
		}
	}

	public void SetEnableNPC(bool enable) {
		for (int i = 0; i < ListDisabledNPC.Count; i++) {
			GameObject NPC = ListDisabledNPC [i];
			NPC.SetActive (enable);
		}
	}

	private void FencingEventHandler(FencingGameEvent e)
	{
		SetEnableNPC (false);

		if (AreaController.Instance) {
			PlayerLeader = AreaController.Instance.CurrPlayer;
		}

		if (PlayerLeader != null) {
			PlayerLeader.transform.position = e.TeleLocation;
		}

		// MinigameBattle and its FencingController must already exist here. The battler is moved
		// to the same teleport point as the player.
		MinigameBattle.GetComponent<FencingController>().Battler.transform.position = e.TeleLocation;

		if (e.TeleTransform != null) {
			MinigameBattle.GetComponent<FencingController> ().CurrentNPCBattler = e.TeleTransform.gameObject;
		}
			
		if (MinigameBattle != null) {
			FencingController minigameController = MinigameBattle.GetComponent<FencingController> ();

			if (e.IsEndless) {
				// Endless mode hands the controller to FencingRound, which picks each opponent.
				// Otherwise the controller is set up directly for e.NpcID.
				FencingRound.Init (minigameController);
			} else {
				minigameController.Init (e.NpcID, e.IsEndless);
			}

			MinigameBattle.SetActive (true);
		}

		if (PlayerLeader != null) {
			// The player object is hidden and placed in the Sequence state while the minigame
			// runs, and WaitToClose reverses both.
			PlayerLeader.SetActive (false);
			PlayerLeader.GetComponent<PlayerController> ().ControllerState = PlayerController.PlayerControllerState.Sequence;
		}			

		EventManager.Instance.TriggerEvent (new HideNPCIconEvent (true));
	}

	private void FencingEndEventHandler(FencingEndEvent e)
	{
		EventManager.Instance.TriggerEvent(new CloseMiniGameScoreEvent(FencingRound.Scores, MiniGameType.Fencing));
	}

	private void FencingCloseEventHandler(CloseFencingEvent e)
	{
		WaitToClose ();
		EventManager.Instance.TriggerEvent (new HideNPCIconEvent (false));
	}

	/// <summary>
	/// Reverses what FencingEventHandler did.
	/// </summary>
	private void WaitToClose()
	{
			SetEnableNPC (true);
			if (PlayerLeader != null) {
				PlayerLeader.SetActive (true);
			}
			if(AreaController.Instance) {
			// Normal control is restored on the area's current player, which is looked up again
			// here.
			AreaController.Instance.CurrPlayer.GetComponent<PlayerController>().ControllerState = PlayerController.PlayerControllerState.Normal;
			}

		MinigameBattle.SetActive (false);
		WwiseManager.Instance.StopSFX(WwiseManager.MinigameFX.Fencing_Lose);
		WorldSceneManager._Instance.ScreenFader.StartScene ();
	}
}
