/*
 * A draining timer bar. ShowTimer refills it and tweens it to empty over the given seconds;
 * PlayerInput hides it and stops the tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShoppingGameInputTimer : MonoBehaviour
{
	[SerializeField]
	private GameObject Timer;

	[SerializeField]
	private Image TimerImage;

	public void PlayerInput()
	{
		this.Timer.SetActive(false);
		this.TimerImage.DOKill(false);
	}

	public void ShowTimer(float Time)
	{
		this.TimerImage.fillAmount = 1f;
		this.Timer.SetActive(true);
		this.TimerImage.DOFillAmount(0f, Time);
	}
}
