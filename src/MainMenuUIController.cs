/*
 * Plays the confirm sound, stops background audio, then kills the process outside the editor or
 * quits.
 */
using UnityEngine;

public class MainMenuUIController : MonoBehaviour
{
	public void ExitGame()
	{
		WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Confirm);
		WwiseManager.Instance.StopBG();

		if (Application.isEditor == false)
		{
			System.Diagnostics.Process.GetCurrentProcess().Kill();
		}
		Application.Quit();
	}
}
