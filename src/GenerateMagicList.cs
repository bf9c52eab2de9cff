using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Calberix.core;
using Calberix.battle;

/// <summary>
/// Button order is the remove button, then equipped commands, then skills, then magic presets.
/// </summary>
public class GenerateMagicList : AbsObjectListGenerator {
	[SerializeField]
	private Button TargetMagicButton;
	[SerializeField]
	private Button RemoveButton;
	[SerializeField]
	private int seenButton;
	private int numberOfStep;
	private int currCharacterParty;
	
	// used for updating list when character changes
	private List<CharacterMagicPreset> selectedMagicPresets = new List<CharacterMagicPreset>();
	private List<NormalSkill> selectedNormalSkill = new List<NormalSkill>();
	List<int> _SelectedCommandValue = new List<int>();

	private void Awake() {
		if(RemoveButton) {
			// Keeps the remove button at index 0 ahead of the generated buttons.
			_ListButtons.Add(RemoveButton);
		}
	}

	private void OnEnable() {
		if(PauseUIController.Instance != null && PartyManager.Instance!=null && !PauseUIController.Instance.isFirstTimeLaunch) {
			UpdateList(0);
				
			EventManager.Instance.AddListener<ChangeUICharSelectedID>(ChangeUICharSelectedIDHandler);
			// Focus waits one frame so the rebuilt buttons exist before selection.
			StartCoroutine(WaitFocusFirstButton());
		}
	}

	IEnumerator WaitFocusFirstButton() {
		yield return null;
		if(FocusToFirstButton() == false && ScrollerController.ScrollbarTarget) {
			ScrollerController.ScrollbarTarget.Select();
		}
	}

	private void OnDisable() {
		if(EventManager.Instance) {
			EventManager.Instance.RemoveListener<ChangeUICharSelectedID>(ChangeUICharSelectedIDHandler);
		}
	}

	private void ChangeUICharSelectedIDHandler(ChangeUICharSelectedID e) {
		UpdateList(0);
		FocusToFirstButton();
	}

	public void UpdateList(int type = 0) {
		base.UpdateList();
		
		// Buttons after the equipped commands, plus the remove button if present, are cleared of
		// the equipped mark.
		for(int i = _SelectedCommandValue.Count + (RemoveButton ? 1 : 0); i < _ListButtons.Count; i++) {
			_ListButtons[i].GetComponent<MagicSkillData>().SetAsEquippedCommand(false);
		}
	}

	private void UpdateListActiveCommandButton() {
		var selectedChar = PartyManager.Instance.GetCharacter(PauseUIController.Instance.selectedCharId);

		// Reset Selected Command list
		_SelectedCommandValue.Clear();

		// Four command slots. Slots whose skill or preset cannot be found are skipped and not
		// added to _SelectedCommandValue.
		for(int i = 0; i < 4; i++) {
			// Not none
			if(selectedChar.CommandPresets[i].CommandType != (int)CommandTypes.None) {
				// Set skill as active
				if(selectedChar.CommandPresets[i].CommandType == (int)CommandTypes.Skill) {
					var getData = PartyManager.Instance.GetCharacter(PauseUIController.Instance.selectedCharId).NormalSkills.Find(x => { return x.CommandValue == selectedChar.CommandPresets[i].CommandValue;});
					if(getData != null) {
						UpdateEachButton(getData);
					}
					else{
						continue;
					}
				}
				// Set magic as active
				else if(selectedChar.CommandPresets[i].CommandType == (int)CommandTypes.Magic) {
					var getData = PartyManager.Instance.GetCharacter(PauseUIController.Instance.selectedCharId).Magics.MagicPresets.Find(x => { return x.MagicPreset.ID == selectedChar.CommandPresets[i].CommandValue;});
					if(getData != null && getData.MagicPreset != null) {
						UpdateEachButton(getData.MagicPreset);
					}
					else{
						continue;
					}
				}

				// Add to Command value list
				_SelectedCommandValue.Add(selectedChar.CommandPresets[i].CommandValue);

				// indexButton - 1 is the button UpdateEachButton just filled.
				_ListButtons[indexButton - 1].GetComponent<MagicSkillData>().SetAsEquippedCommand
				(
					true
				);
			}
		}
	}

	public void UpdateListMagic() {
		// The presets follow the remove button, the equipped commands and the skills: those rows are
		// filled again first, so the presets take their own rows rather than adding to the list's end.
		indexButton = RemoveButton ? 1 : 0;
		UpdateListActiveCommandButton();
		UpdateListSkillButton();
		UpdateListMagicButton();

		CalberixUtility.SetButtonsNavigationVertical(_ListButtons.ToArray(), false);

		// Destroy button after index button and remove them from the button list
		if(_ListButtons.Count > indexButton) {
			// Destroys buttons left over from a longer previous list.
			for(int i = indexButton; i < _ListButtons.Count; i++) {
				Destroy(_ListButtons[i].gameObject);
			}
			_ListButtons.RemoveRange(indexButton, _ListButtons.Count - indexButton);
		}

		if(ScrollerController) {
			ScrollerController.Reset(true);

			for (int i = 0; i < _ListButtons.Count; i++) {
				ScrollerController.AddObjectChild(_ListButtons[i].gameObject);
			}
		}
	}

	private void UpdateListMagicButton() {
		selectedMagicPresets = PartyManager.Instance.GetCharacter(PauseUIController.Instance.selectedCharId).Magics.MagicPresets;

		foreach (var selectedCharMagicPreset in selectedMagicPresets) {
			// Skip data if it is an active command
			if(_SelectedCommandValue.Contains(selectedCharMagicPreset.MagicPreset.ID))
			{
				continue;
			}

			this.UpdateEachButton(selectedCharMagicPreset.MagicPreset);
		}
	}

	private void UpdateListSkillButton() {
		selectedNormalSkill = PartyManager.Instance.GetCharacter(PauseUIController.Instance.selectedCharId).NormalSkills;

		foreach (var selectedCharNormalSkill in selectedNormalSkill) {
			// Skip data if it is an active command
			if(_SelectedCommandValue.Contains(selectedCharNormalSkill.CommandValue))
			{
				continue;
			}

			this.UpdateEachButton(selectedCharNormalSkill);
		}
	}

	/// <summary>
	/// The row that shows the preset with the id (the rows before the presets hold other commands).
	/// Returns null when no preset has the id.
	/// </summary>
	public Button GetMagicPresetButton(int idMagic) {
		int i = 0;
		foreach(var selectedCharMagicPreset in selectedMagicPresets) {
			if(selectedCharMagicPreset._ID == idMagic) {
				return _ListButtons.Find(b => b.GetComponent<MagicSkillData>().MagicPreset == selectedCharMagicPreset.MagicPreset);
			}
			i++;
		}

		return null;
	}

	/// <summary>
	/// Focuses the row GetMagicPresetButton finds. Returns false when the id is not found.
	/// </summary>
	public bool FocusToIndexButton(int idMagic) {
		int i = 0;
		foreach (var selectedCharMagicPreset in selectedMagicPresets) {
			if(selectedCharMagicPreset._ID == idMagic) {
				GetMagicPresetButton(idMagic).Select();
				return true;
			}

			i++;
		}
		return false;
	}

	public override bool FocusToFirstButton() {
		
		// The remove button takes first focus whenever it exists.
		if(RemoveButton) {
			RemoveButton.Select();
			return true;
		}	else if(_ListButtons.Count > 0 && _ListButtons[0] != null) {
			_ListButtons[0].Select();
			return true;
		}
		return false;
	}

	public bool FocusToButton(CommandTypes type, int id) {
		// CommandTypes.None maps to the remove button.
		if(type == CommandTypes.None && RemoveButton) {
			RemoveButton.Select();
			return true;
		}
		else {
			Magic m;
			NormalSkill skl;
			for(int i=0; i < _ListButtons.Count; i++)
			{
				m = _ListButtons[i].GetComponent<MagicSkillData>().MagicPreset;
				skl = _ListButtons[i].GetComponent<MagicSkillData>().NormalSkillData;

				if(type == CommandTypes.Magic && m != null){
					if(m.ID == id) {
						_ListButtons[i].Select();
						return true;
					}
				}
				else if(type == CommandTypes.Skill && skl != null) {
					if(skl.CommandValue == id) {
						_ListButtons[i].Select();
						return true;
					}
				}
			}
		}

		return false;
	}

	protected override void StartLoopUpdate()
	{
		// Set Current list amount to 1 if remove button exists
		if(RemoveButton) {
			// Generated buttons start after the remove button.
			indexButton = 1;
		} else {
			indexButton = 0;
		}
		// Set Active Command as Button at first
		UpdateListActiveCommandButton();
		// Next, add skill as button
		UpdateListSkillButton();
		// Last, add magic as button
		UpdateListMagicButton();
	}

	// Set to true
	protected override bool CheckConditionPreUpdate(System.Object data)
	{
		return true;
	}

	protected override void SetButtonName(Button button, System.Object data)
	{
		if(data is Magic){
			button.name = (data as Magic).GetName();
		}
		else if(data is NormalSkill){
			button.name = (data as NormalSkill).GetName();
		}
	}

	protected override void AfterDataUpdatedProcess(IObjectData objectData, System.Object data)
	{
	}
}
