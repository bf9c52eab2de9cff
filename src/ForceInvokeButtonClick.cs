/*
 * Each frame this object is the selected UI element, invokes the onClick of the Button on the same
 * object when the control player presses KeyConfirm.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Attach goes to button GameObject
/// </summary>
public class ForceInvokeButtonClick : MonoBehaviour, IUpdateSelectedHandler
{
	public string KeyConfirm = "Confirm";

	public void OnUpdateSelected(BaseEventData eventData)
	{
		bool playerPressConfirm = Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown(KeyConfirm);
		if (playerPressConfirm)
		{
			GetComponent<Button>().onClick.Invoke();
		}
	}
}
