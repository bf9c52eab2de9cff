/*
 * Pulses a UI Text's alpha between 1 and lowestAlpha with DOTween tweens, for as long as the
 * coroutine runs.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class FlashingText : MonoBehaviour {

	UnityEngine.UI.Text text;

	public float flashingSpeed = 1f;
	public float lowestAlpha = 0.75f;

	void Start () {
		text = GetComponent<UnityEngine.UI.Text>();
	}
	void OnEnable () {
		// OnEnable runs before Start on first activation, so the Text has to be fetched here as
		// well.
		if (text == null) text = GetComponent<UnityEngine.UI.Text>();
		StartCoroutine(DoFlashing());
	}
	/// <summary>
	/// Each leg lasts flashingSpeed seconds, so one full cycle takes twice that.
	/// </summary>
	IEnumerator DoFlashing () {
		while (true) {
			//End alpha	
			yield return text.DOFade(lowestAlpha, flashingSpeed).WaitForCompletion();
			yield return text.DOFade(1, flashingSpeed).WaitForCompletion();
		}
	}
}
