/*
 * Rebuilds the magic list whenever the selected character changes, and puts focus back into the
 * list when the user was already on an entry.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PanelMagicChildren : MonoBehaviour
{
	public GameObject panelMagicList;
	int currSelectedCharId;

	void Start ()
	{
		Init ();
	}

	void Init()
	{
		EventManager.Instance.AddListener<ChangeUICharSelectedID>(ChangeCharSelectedIdHandler);
	}
	void OnDestroy()
	{
		if (EventManager.Instance)
	{
			EventManager.Instance.RemoveListener<ChangeUICharSelectedID>(ChangeCharSelectedIdHandler);
		}
	}
	void ChangeCharSelectedIdHandler (ChangeUICharSelectedID c)
	{
		UpdateCurrCharMagicPreset ();
	}
	/// <summary>
	/// Expects some object to be selected. When it carries MagicSkillData, the first Button in the
	/// list is selected after the rebuild, but only if FocusToFirstButton returns true.
	/// </summary>
	void UpdateCurrCharMagicPreset ()
	{
		if (EventSystem.current.currentSelectedGameObject.GetComponent<MagicSkillData> () == null) {
			panelMagicList.GetComponent<GenerateMagicList> ().UpdateListMagic ();
		} else {
			panelMagicList.GetComponent<GenerateMagicList> ().UpdateListMagic ();
			if (panelMagicList.GetComponent<GenerateMagicList> ().FocusToFirstButton ()) {
				panelMagicList.GetComponentInChildren<Button> ().Select ();
			}
		}
	}
}
