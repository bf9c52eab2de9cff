/*
 * Returns the pause UI to the main menu when a cancel event reaches this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class CancelMagicList : MonoBehaviour , ICancelHandler{
	public void OnCancel(BaseEventData eventData)
	{
		PauseUIController.Instance.ChangeState (PauseUIController.PauseUIControllerState.MainMenu);
	}
}
