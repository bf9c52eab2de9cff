/*
 * A WorldTrigger that, while the party leader stands inside and NeedActivate is set, shows a
 * dialogue mark and listens for EnterTrigger; that event hides the mark and opens the canvas.
 * Leaving hides the mark, drops the listener and closes the canvas, and disabling or destroying
 * the object also drops the listener. ChangeState waits one frame before setting the stored
 * player's controller back to Normal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WishingWellTrigger : WorldTrigger {
	public GameObject helper, canvas;
	private GameObject player;

	void OnTriggerEnter(Collider coll)
	{
		if(coll.tag == "PartyLeader" && NeedActivate)
		{
			player = coll.gameObject;
			// The mark anchors on the leader's helper when it has one, and on this trigger
			// otherwise.
			helper = coll.GetComponentInChildren<DialogueHelperReference>().helper;	
			if(helper != null)
			{
				PopUpUI.CallDialogueMarkPopUp(helper, true, false);
			}
			else{
				PopUpUI.CallDialogueMarkPopUp(this.gameObject, true, false);
			}
			EventManager.Instance.AddListener<EnterTrigger> (ActivateUI);
		}
	}

	void OnTriggerExit(Collider coll)
	{
		if(coll.tag == "PartyLeader")
		{
			player = null;
			EventManager.Instance.RemoveListener<EnterTrigger> (ActivateUI);
			if(helper != null)
			{
				PopUpUI.CallDialogueMarkPopUp(null, false, false);
			}
			else{
				PopUpUI.CallDialogueMarkPopUp(null, false, false);
			}
			if(canvas.activeSelf)
			{
				canvas.SetActive(false);
			}
		}
	}
	
	//Function
	void OnDisable(){
		if (EventManager.Instance != null) {
			EventManager.Instance.RemoveListener<EnterTrigger> (ActivateUI);
		} else {
			Debug.LogWarning ("Event Manager Tidak Ada");
		}
	}

	//Function
	void OnDestroy(){
		if (EventManager.Instance != null) {
			EventManager.Instance.RemoveListener<EnterTrigger> (ActivateUI);
		} else {
			Debug.LogWarning ("Event Manager Tidak Ada");
		}
	}

	void ActivateUI(EnterTrigger e){
		if(helper != null)
			{
				PopUpUI.CallDialogueMarkPopUp(null, false, false);
			}
			else{
				PopUpUI.CallDialogueMarkPopUp(null, false, false);
			}
		if(!canvas.activeSelf)
		{
			canvas.SetActive(true);
		}
	}

	public IEnumerator ChangeState(){
		yield return null;
		// player is set only while the leader is inside the trigger and is cleared on exit.
		player.GetComponent<PlayerController>().ControllerState = PlayerController.PlayerControllerState.Normal;
	}
}
