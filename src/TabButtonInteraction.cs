/*
 * Turns tab button selection into pause menu navigation. Selecting the button switches the pause
 * UI to the state matching panelType, and cancel returns it to the main menu.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TabButtonInteraction : MonoBehaviour, ICancelHandler, ISelectHandler
{
	public TabPanelController.PanelType panelType;

	private void Start()
	{
        // The click listener is attached once in Start, so it is not added again on re-enable.
        GetComponent<Button>().onClick.AddListener(() => OnClickHandler());
	}

	private void OnClickHandler()
    {
        
    }

    public void OnSelect(BaseEventData eventData)
    {
        // Only Status, Command, MagicPreset and Equipment map to a state; any other panel type
        // leaves the pause UI as it is.
        switch (panelType)
        {
            case TabPanelController.PanelType.Status:
                PauseUIController.Instance.ChangeState(PauseUIController.PauseUIControllerState.Status);
                break;

            case TabPanelController.PanelType.Command:
                PauseUIController.Instance.ChangeState(PauseUIController.PauseUIControllerState.Command);
                break;

            case TabPanelController.PanelType.MagicPreset:
                PauseUIController.Instance.ChangeState(PauseUIController.PauseUIControllerState.MagicPreset);
                break;

            case TabPanelController.PanelType.Equipment:
                PauseUIController.Instance.ChangeState(PauseUIController.PauseUIControllerState.Equipment);
                break;
        }
    }

    public void OnCancel(BaseEventData eventData)
    {
        // Cancel goes to the main menu whatever panelType is.
        PauseUIController.Instance.ChangeState(PauseUIController.PauseUIControllerState.MainMenu);
    }
}
