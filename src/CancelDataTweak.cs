/*
 * Cancels the magic tweak panel: it clears the create-new flag and returns the pause UI to the
 * MagicPreset state. Focus then goes to the first preset button if a new preset was being made, or
 * else the name is reverted and the edited preset's button gets focus.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class CancelDataTweak : MonoBehaviour , ICancelHandler{
	public void OnCancel(BaseEventData eventData)
	{
		
	}
	public void OnCancel(){
		DataTweakMagic DTM = PauseUIController.Instance.PanelAssignMgcSkill.GetComponent<DataTweakMagic>();
		// Saved before the reset because it decides which focus path runs after the state change.
		bool temp = DTM.isCreateNew;
		DTM.isCreateNew=false;
		PauseUIController.Instance.ChangeState (PauseUIController.PauseUIControllerState.MagicPreset);
		if(temp == true){
			TabPanelController.instance.panelMagicPreset.GetComponent<PanelMagicChildren>().panelMagicList.GetComponentInChildren<UnityEngine.UI.Button>().Select();
		}else{
			DTM.CancelTweakMagicName();
			TabPanelController.instance.panelMagicPreset.GetComponent<PanelMagicChildren>().panelMagicList.GetComponentInChildren<GenerateMagicList>().FocusToIndexButton(DTM.idMagicPreset);
		}
	}
}
