/*
 * Builds the storage button list from the party's storage: for each type in ItemTypeGenerated,
 * every ItemSlot in that type's list is passed to the base generator's UpdateEachButton, and each
 * button is named after its item. The lookup methods then search the generated buttons by item id
 * through each button's ItemInventoryData, returning the button, its index or whether it could be
 * selected.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GenerateStorageItem : AbsObjectListGenerator {

    public List<Item.Type> ItemTypeGenerated;

	protected override void StartLoopUpdate ()
	{
		// Display storage items only
		if (PartyManager.Instance.Storage == null)
			return;
		
		// Types are visited in the order listed, so that order sets the order of the buttons; a
		// type listed twice has its slots visited twice.
		foreach (Item.Type type in ItemTypeGenerated)
		foreach (ItemSlot itemSlot in PartyManager.Instance.Storage.Items[(int)type]) {
			UpdateEachButton (itemSlot);
		}
	}

	protected override bool CheckConditionPreUpdate (object data)
	{
		return true;
	}

	protected override void SetButtonName (UnityEngine.UI.Button button, object data)
	{
		button.name = ((ItemSlot)data).ItemMaster.GetName ();
	}

	protected override void AfterDataUpdatedProcess (IObjectData objectData, object data)
	{
		// Do nothing yet
	}

	public Button GetItemButton(string id)
	{
		foreach (Button button in _ListButtons) {
			if (button.GetComponent<ItemInventoryData> ().ItemSlotData.ItemMaster._ID.Equals (id))
				return button;
		}

		return null;
	}

	/// <summary>
	/// Gives the position of the first button whose item id matches, or -1 when none does.
	/// </summary>
	public int GetItemButtonIndex(string id)
	{
		for (int i = 0; i < _ListButtons.Count; i++) {
			if (_ListButtons[i].GetComponent<ItemInventoryData> ().ItemSlotData.ItemMaster._ID.Equals (id))
				return i;
		}

		return -1;
	}

	/// <summary>
	/// Selects the first matching button and stops; false means no button holds that id and focus
	/// is left unchanged.
	/// </summary>
	public bool FocusToItemButton(string id)
	{
		for (int i = 0; i < _ListButtons.Count; i++) {
			if (_ListButtons[i].GetComponent<ItemInventoryData> ().ItemSlotData.ItemMaster._ID.Equals (id)) {
				_ListButtons [i].Select ();
				return true;
			}
		}

		return false;
	}
}
