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
		// Entering MagicTweaker keeps DataTweakMagic.Update from hiding the panel.
		PauseUIController.Instance.ChangeState(PauseUIController.PauseUIControllerState.MagicTweaker);
	}

	public void OnSelect(BaseEventData eventData) {
		// Selecting a button loads its preset into the editor, so focus alone changes what the
		// editor shows.
		int magicIdPreset = this.GetComponent<MagicSkillData>().MagicPreset.ID;

		PauseUIController.Instance.PanelAssignMgcSkill.SetActive(true);
		PauseUIController.Instance.PanelAssignMgcSkill.GetComponent<DataTweakMagic>().SetTweakValue(magicIdPreset);
	}

	public void OnDeselect(BaseEventData eventData) {
	}

}
