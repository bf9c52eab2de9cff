using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Calberix.core;

[RequireComponent(typeof(MagicSkillData))]
public class MagicSetButton : MonoBehaviour, ISelectHandler, IDeselectHandler {
	public int Id;

	// Use this for initialization
	void Start () {
		this.GetComponent<Button>().onClick.AddListener(() => { 
			OnClickHandler();
		});
	}

	void OnClickHandler() {
		// A skill's row has no preset to tweak.
		if (this.GetComponent<MagicSkillData>().MagicPreset == null) {
			return;
		}
		// Entering MagicTweaker keeps DataTweakMagic.Update from hiding the panel.
		PauseUIController.Instance.ChangeState(PauseUIController.PauseUIControllerState.MagicTweaker);
	}

	public void OnSelect(BaseEventData eventData) {
		// Selecting a button loads its preset into the editor, so focus alone changes what the
		// editor shows; a skill's row has none, and the editor is hidden.
		if (this.GetComponent<MagicSkillData>().MagicPreset == null) {
			PauseUIController.Instance.PanelAssignMgcSkill.SetActive(false);
			return;
		}
		int magicIdPreset = this.GetComponent<MagicSkillData>().MagicPreset.ID;

		PauseUIController.Instance.PanelAssignMgcSkill.SetActive(true);
		PauseUIController.Instance.PanelAssignMgcSkill.GetComponent<DataTweakMagic>().SetTweakValue(magicIdPreset);
	}

	public void OnDeselect(BaseEventData eventData) {
	}

}
