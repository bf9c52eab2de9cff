/*
 * Sends the cancel input on the save/load list back to the mode button that matches the save
 * menu's current state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CancelSaveLoadList : MonoBehaviour, ICancelHandler
{
	public Button saveBtn, loadBtn, deleteBtn; 

	void Start ()
	{
	}
	
	void Update ()
	{		
	}
	/// <summary>
	/// Reads the controller through its shared instance; a state other than Save, Load or Delete
	/// leaves the selection unchanged.
	/// </summary>
	public void OnCancel(BaseEventData eventData)
	{
		if(SaveLoadController.instance.SaveMenuState==SaveLoadController.State.Save)
		{
			saveBtn.Select();
		}
		else if(SaveLoadController.instance.SaveMenuState==SaveLoadController.State.Load)
		{
			loadBtn.Select();	
		}
		else if(SaveLoadController.instance.SaveMenuState==SaveLoadController.State.Delete)
		{
			deleteBtn.Select();
		}
	}
}
