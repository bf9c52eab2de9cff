/*
 * Shows the treasure list when a TreasureChestEvent arrives and hides it on the next Confirm press
 * or mouse click while the game is not paused. Showing sets the Input state flag, waits one frame,
 * activates Root or this object, and then feeds the event's items to Generator. Closing clears
 * that flag, hides the panel and raises TreasureChestEndEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TreasureChestUIController : MonoBehaviour {
	public GameObject Root;
	public GenerateTreasureItems Generator;
	bool _IsShow = false;




	void Awake() {
		EventManager.Instance.AddListener <TreasureChestEvent > (TreasureChestEventHandler);
	}

	void OnDestroy() {
		if(EventManager.Instance) {
			EventManager.Instance.RemoveListener <TreasureChestEvent > (TreasureChestEventHandler);
		}
	}


	void Update() {
		if (!GlobalGameStatus.Instance.StateStatus[((int)GameState.PauseState)] && _IsShow) {
			if (Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm") || ( GameSetting.MouseSupport && Input.GetMouseButtonDown(0) ) ) {
				Close();
			}
		}
	}

	void TreasureChestEventHandler(TreasureChestEvent e) {
		StartCoroutine(WaitToShowTreasureChest(e.TreasureItems) );
	}

	IEnumerator WaitToShowTreasureChest (List<VectorStringInteger> items) {
		if (GlobalGameStatus.Instance) {
			GlobalGameStatus.Instance.StateStatus[((int)GameState.Input) ] = true;
		}
		// _IsShow is only set after this one-frame wait, so Update cannot close the panel in the
		// same frame the event arrived.
		yield return null;

		if (Root) {
			Root.SetActive(true);
		}
		else { 
			gameObject.SetActive(true);
		}
		if (Generator) {
			Generator.SetTreasureItems(items);
			Generator.UpdateList();
		}
		_IsShow = true;
	}

	void Close() {
		if (GlobalGameStatus.Instance) {
			GlobalGameStatus.Instance.StateStatus[((int)GameState.Input)] = false;
		}
		if (Root) {
			Root.SetActive(false);
		}
		else {
		gameObject.SetActive(false);
		}
		EventManager.Instance.TriggerEvent(new TreasureChestEndEvent());
		_IsShow = false;
	}
}
