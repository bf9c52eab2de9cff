/*
 * While this option is selected, pressing Menu switches the pause UI into the rename state; its
 * image and preset fields are not read here.
 */
using Calberix.GameSettings;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RenameOptionMagicPreset : MonoBehaviour, IUpdateSelectedHandler
{
	public Image defaultNameImage;
	[System.NonSerialized] public CharacterMagicPreset selectedCharMagicPreset;

    public void OnUpdateSelected(BaseEventData eventData)
    {
        if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Menu"))
        {
            PauseUIController.Instance.ChangeState(PauseUIController.PauseUIControllerState.MagicRename);
        }
    }
}
