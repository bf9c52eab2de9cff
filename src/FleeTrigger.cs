/*
 * Makes this object flee when the party leader touches it. It advances to the next transform in
 * paths, wrapping to the first, then fades out, moves there, fades in and shows an escape notice.
 * The player stays in a sequence state until that notice ends. OnFlee reports the new path index
 * and OnMovePosition fires after the move.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;

public class FleeTrigger : MonoBehaviour
{
	public List<Transform> paths = new List<Transform>();
	int indexPath;
	GameObject player;

	public event FleeAction OnFlee;
	public event MovePosition OnMovePosition;
	public delegate void FleeAction(int pos);
	public delegate void MovePosition();

	void OnTriggerEnter(Collider coll)
	{
		if (coll.tag == "PartyLeader" && isActiveAndEnabled) {
			player = coll.gameObject;
			StartCoroutine (Flee());
		}
	}

	void OnDestroy()
	{
		OnFlee = null;
		OnMovePosition = null;
	}

	IEnumerator	Flee()
	{
		// Pre-increment: starting from 0 with three paths, successive flees go to indices 1, 2 and
		// 0.
		if (++indexPath >= paths.Count) {
			indexPath = 0;
		}

		// Event untuk changePath
		if (OnFlee != null)
		{
			OnFlee(indexPath);
		}

		player.GetComponent<PlayerController> ().ControllerState = PlayerController.PlayerControllerState.Sequence;
		WorldSceneManager._Instance.ScreenFader.EndScene();
		yield return new WaitForSeconds(1);

		WwiseManager.Instance.PlaySFX(WwiseManager.WorldFX.Treasure);
		transform.position = paths[indexPath].position;
		transform.rotation = paths[indexPath].rotation;

		if(OnMovePosition != null)
		{
			OnMovePosition();
		}
		WorldSceneManager._Instance.ScreenFader.StartScene();
		PopUpUI.OnEndPopUp += ResetPlayerState;
		PopUpUI.CallNotifPopUp(CalberixBackend.Instance.GetLanguageData("L_FlurdiaanumEscaped", true), null, 0);
	}

	void ChangeIndex(int pos)
	{
		indexPath = pos;
	}

	private void ResetPlayerState(bool value = true)	
	{
		PopUpUI.OnEndPopUp -= ResetPlayerState;
		// Clears player after restoring control, so each flee needs a new touch to set it again.
		player.GetComponent<PlayerController>().ControllerState = PlayerController.PlayerControllerState.Normal;
		player = null;
	}
}
