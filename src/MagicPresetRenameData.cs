/*
 * On enable, puts the name of the preset from the last button's RenameOptionMagicPreset into the
 * text field with the caret at the end, and records whether that preset uses a default name. When
 * no last button is set, nothing is loaded.
 */
using UnityEngine;

using Calberix.core;

public class MagicPresetRenameData : MonoBehaviour {
	[System.NonSerialized]
	public CharacterMagicPreset selectedMagicPreset;
	[System.NonSerialized]
	public bool isUseDefaultName;

	// Use this for initialization
	private void OnEnable () {
		if(GetComponent<CancelInputKeyboard>()._lastButton == null) {
			return;
		}

		selectedMagicPreset = GetComponent<CancelInputKeyboard>()._lastButton.GetComponent<RenameOptionMagicPreset>().selectedCharMagicPreset;
		isUseDefaultName = selectedMagicPreset.IsNameDefault;
		GetComponent<InputFieldCaret>().targetTextField.text = selectedMagicPreset.MagicPreset.GetName();
		GetComponent<InputFieldCaret>().MoveToLast();
	}
	
	/// <summary>
	/// Replaces the text with the generated name and marks the name as default.
	/// </summary>
	public void UseDefaultName() {		
		GetComponent<InputFieldCaret>().targetTextField.text = GenerateMagicName.GenerateNameAttackMagic(selectedMagicPreset.MagicPreset);
		GetComponent<InputFieldCaret>().MoveToLast();
		isUseDefaultName = true;
	}
}
