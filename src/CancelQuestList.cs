using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Cancel on a quest log entry gives the focus back to the button the quest list was entered
/// from.
/// </summary>
public class CancelQuestList : MonoBehaviour, ICancelHandler
{
	[System.NonSerialized]
	public Button TargetCancelButton;

	public void OnCancel(BaseEventData eventData)
	{
		if (TargetCancelButton)
		{
			TargetCancelButton.Select();
		}
	}
}
