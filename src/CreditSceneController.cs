/*
 * Shows the credits with all audio stopped, then returns to the title scene on any input once five
 * seconds have passed.
 */
using System.Collections;
using UnityEngine;
using TeamUtility.IO;

public class CreditSceneController : MonoBehaviour
{
	private bool _Transition;
	private bool _CanContinue;

	void Start()
	{
		// WaitForSeconds counts scaled time, so a time scale of zero would keep the five-second
		// wait from ever finishing.
		Time.timeScale = 1.0f ;
		WwiseManager.Instance.StopAll();
        StartCoroutine(WaitToContinue());
	}

	void Update()
	{
		if (!_Transition && _CanContinue && InputManager.AnyInput())
		{
			// Set before switching, so later frames with input do not request the switch again.
			_Transition = true;
			SceneManager.SwitchScene("TitleScene");
		}
	}

	IEnumerator WaitToContinue()  
	{
		yield return new WaitForSeconds(5.0f);
		_CanContinue = true;
	}
}
