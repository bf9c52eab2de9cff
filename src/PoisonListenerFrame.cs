/*
 * On each PoisonEvent outside a heal point, tints Frame to MaxColor over FadeSpeed seconds and
 * then fades it back to clear.
 */
using UnityEngine;
using DG.Tweening;

public class PoisonListenerFrame : MonoBehaviour {

	[SerializeField] UnityEngine.UI.Image Frame;
	[SerializeField] float FadeSpeed;
	[SerializeField] Color MaxColor;
	[SerializeField] float ClearTime;

	void Start () {
		EventManager.Instance.AddListener<PoisonEvent>(ActivatePoison);
	}
	void OnDestroy()
	{
        if (EventManager.Instance != null)
		    EventManager.Instance.RemoveListener<PoisonEvent>(ActivatePoison);
	}

	void ActivatePoison(PoisonEvent e)
	{
		if(!AreaController.Instance.insideHealPoint)
		{
			Frame.DOColor(MaxColor,FadeSpeed).SetDelay(0);
			// For example, with FadeSpeed 0.5 and ClearTime 1, the tint is full at 0.5s, the
			// fade-out starts at 1.5s and the frame is clear at 2s.
			Invoke("FadeClear",ClearTime+FadeSpeed);
		}
	}
	void FadeClear()
	{
		Frame.DOColor(Color.clear,FadeSpeed).SetDelay(0);
	}

}
