/*
 * Starts a new magic preset for the character selected in the pause UI. At the preset limit it
 * shows a notification and plans to reselect this button. Otherwise it builds a single-target
 * magic from the character's first element, names it, loads it into the tweak panel as new and
 * switches to MagicTweaker.
 */
using UnityEngine;
using UnityEngine.UI;
using Calberix.core;

public class CreateNewMagicPreset : MonoBehaviour {

	private int indexNewMagicPreset;
	private MainCharacter selectedChar;

	public void CreateNewMagic(){
		string _selectedCharId = PauseUIController.Instance.selectedCharId;
		selectedChar = PartyManager.Instance.GetCharacter(_selectedCharId);
		if(selectedChar.Magics.MagicPresets.Count >= selectedChar.Magics.MaxMagicPreset){
			// SelectThisButton removes itself when it runs, so each blocked attempt adds a
			// subscription that lasts until the next yes choice.
			PopUpUI.OnYesChoicePopUp += SelectThisButton;
			PopUpUI.CallNotifPopUp(CalberixBackend.Instance.GetLanguageData("L_MaxPreset", true),null,0.0f);
			return;
		}
		Magic newMagic = new Magic();
		// Assumes the character has at least one element.
		newMagic.Element = selectedChar.CharacterElements.Elements[0];
		newMagic.MagicDamageModifier = 1.0f;
		newMagic.InteruptChance = 65;
		newMagic.MagicTargetType = TargetType.Single;
		newMagic.Name = GenerateMagicName.GenerateNameAttackMagic(newMagic);
		UpdateAndTweakNewMagic(newMagic);
	}
	void SelectThisButton(){
		GetComponent<Button>().Select();
		PopUpUI.OnYesChoicePopUp -= SelectThisButton;
	}
	void UpdateAndTweakNewMagic(Magic newMagic){
		GameObject tweakMagicpanel = PauseUIController.Instance.PanelAssignMgcSkill;
		tweakMagicpanel.GetComponent<DataTweakMagic>().SetTweakValue(newMagic,true);
		tweakMagicpanel.GetComponent<DataTweakMagic>().isCreateNew=true;
		PauseUIController.Instance.ChangeState(PauseUIController.PauseUIControllerState.MagicTweaker);
	}

}
