/*
 * Deletes the preset currently loaded in the tweaker when Delete is pressed while this object is
 * selected. The preset list is then rebuilt and focus goes to the preset listed just before the
 * deleted one, or to the list's first button when the deleted preset came first.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Calberix.core;

public class DeleteMagicPreset : MonoBehaviour, IUpdateSelectedHandler {

	DataTweakMagic dataTweakMagic;
	/// <summary>
	/// -1 means no preset came before the deleted one; it is reset after each delete.
	/// </summary>
	int previousIdDeletedMP = -1;

	// Use this for initialization
	void Start () {
		dataTweakMagic = PauseUIController.Instance.PanelAssignMgcSkill.GetComponent<DataTweakMagic>();
	}

	public void OnUpdateSelected(BaseEventData eventData) {
		if(Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Delete")) {

			DeleteMagicFromPreset();
			TabPanelController.instance.panelMagicPreset.GetComponent<PanelMagicChildren>().panelMagicList.GetComponent<GenerateMagicList>().UpdateListMagic();

			if(previousIdDeletedMP >= 0) {
				TabPanelController.instance.panelMagicPreset.GetComponent<PanelMagicChildren>().panelMagicList.GetComponent<GenerateMagicList>().FocusToIndexButton(previousIdDeletedMP);
			} else {
				TabPanelController.instance.panelMagicPreset.GetComponent<PanelMagicChildren>().panelMagicList.GetComponentInChildren<Button>().Select();
			}

			previousIdDeletedMP = -1;
		}
	}

	/// <summary>
	/// Walks the presets in order, recording each id it passes, and stops right after unlearning
	/// the match.
	/// </summary>
	private void DeleteMagicFromPreset() {
		var character = PartyManager.Instance.GetCharacter(PauseUIController.Instance.selectedCharId);
      	int toRemove = dataTweakMagic.idMagicPreset;
      	foreach (var magicpreset in character.Magics.MagicPresets) {
        	if(magicpreset._ID == toRemove) {
          		character.Magics.UnlearnMagicPreset(magicpreset._ID);
          		break;
        	}
			else{
				previousIdDeletedMP = magicpreset._ID;
			}
      	}
	}
}
