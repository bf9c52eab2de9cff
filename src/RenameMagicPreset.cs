/*
 * Edits a magic preset's name in an input field. SetMagicPreset loads the current name and its
 * default-name flag. Typing clears the flag, and the Delete button writes a generated default name
 * and sets it again. Submit stores the name and flag on the preset and refreshes the list. Cancel
 * marks the edit as cancelled so the next SaveNewName skips the write. Both paths return the pause
 * UI to the preset state.
 */
using Calberix.GameSettings;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RenameMagicPreset : MonoBehaviour, ISubmitHandler, ICancelHandler, IUpdateSelectedHandler
{
	public InputField textField;

	private bool isNameDefault;
	private CharacterMagicPreset selectedMagicPreset;
	private bool wasCancelClicked;

	void Start ()
	{
	}

	void OnEnable ()
	{
		textField.text = string.Empty;
	}

	/// <summary>
	/// Confirm only ends text entry; the name is saved through OnSubmit.
	/// </summary>
	public void OnUpdateSelected(BaseEventData eventData)
	{
		if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm"))
		{
			textField.DeactivateInputField();
		}
		else if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Cancel"))
		{
			OnCancel();
		}
		else if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Delete"))
		{
			UseDefaultName();
		}
	}

	public void SetMagicPreset (CharacterMagicPreset magic) {
		selectedMagicPreset = magic;
		textField.text = magic.MagicPreset.GetName ();
		isNameDefault = magic.IsNameDefault;
	}

	public void SaveNewName ()
	{
		// A cancelled edit skips the write, but the state change and refocus still run, and the
		// flag is reset for the next rename.
		if (!wasCancelClicked) {
			selectedMagicPreset.MagicPreset.Name = textField.text;
			selectedMagicPreset.IsNameDefault = isNameDefault;
			TabPanelController.instance.panelMagicPreset.GetComponent<PanelMagicChildren> ().panelMagicList.GetComponent<GenerateMagicList> ().UpdateListMagic ();
		}
		PauseUIController.Instance.ChangeState(PauseUIController.PauseUIControllerState.MagicPreset);
		TabPanelController.instance.panelMagicPreset.GetComponent<PanelMagicChildren> ().panelMagicList.GetComponent<GenerateMagicList> ().FocusToIndexButton (selectedMagicPreset._ID);
		wasCancelClicked = false;
	}

	private void UseDefaultName ()
	{
		textField.text = GenerateMagicName.GenerateNameAttackMagic (selectedMagicPreset.MagicPreset);
		textField.MoveTextEnd (false);
		// Set after the text is assigned, so a value-change callback raised by that assignment
		// cannot leave the flag false.
		isNameDefault = true;
	}

	public void OnValueChangeHandler ()
	{
		isNameDefault = false;
	}

	public void OnSubmit(BaseEventData eventData)
	{
		SaveNewName();
	}

	public void OnCancel(BaseEventData eventData)
	{
		OnCancel();
	}

	/// <summary>
	/// Sets the flag before deactivating the field, so any SaveNewName that follows skips the
	/// write.
	/// </summary>
	public void OnCancel ()
	{
		PauseUIController.Instance.ChangeState(PauseUIController.PauseUIControllerState.MagicPreset);
		wasCancelClicked = true;
		textField.DeactivateInputField ();
	}
}
