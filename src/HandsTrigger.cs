/*
 * Drives one spawned hand. Show turns the hand to face the player and keeps it on the player's
 * position every frame. HideHand plays the Hide animation and then returns the hand to the owning
 * HandsAreaTrigger's pool.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class HandsTrigger : MonoBehaviour {
	[SerializeField]Animator anim;
	[SerializeField]float RotateDuration=1.0f;
	[SerializeField]float CrossFadeHide = 0.25f;
	[SerializeField]float CrossFadeShow = 0.25f;
	HandsAreaTrigger handsArea;
	bool FollowPlayer;

	IEnumerator Hide()
	{
		anim.CrossFade("Hide", CrossFadeHide);
		// Waits for the cross-fade plus the length of the state that layer 0 reports right after
		// CrossFade is requested.
		yield return new WaitForSeconds(CrossFadeHide+anim.GetCurrentAnimatorStateInfo(0).length);

		handsArea.MoveToPool(gameObject);
	}
	public void Show(HandsAreaTrigger area)
	{
		handsArea = area;
		Show();
	}
	public void Show()
	{
		// Kills any running tween on the transform, so a reused hand stops turning toward an old
		// position.
		transform.DOKill(false);
		transform.DOLookAt(AreaController.Instance.CurrPlayer.transform.position, RotateDuration, AxisConstraint.None);

		anim.CrossFade("Idle", CrossFadeShow);
		FollowPlayer = true;
	}
	public void HideHand()
	{
		// Hide is started by name so it can be stopped by name; a second HideHand call restarts
		// the timer.
		StopCoroutine("Hide");
		StartCoroutine("Hide");
		FollowPlayer = false;
	}
	public void HideOnDisable()
	{
		FollowPlayer = false;
		handsArea.MoveToPool(gameObject);
	}
	void Update()
	{
		if(FollowPlayer)
			transform.position = AreaController.Instance.CurrPlayer.transform.position;
	}
}
