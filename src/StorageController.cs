/*
 * Runs the storage screen, where items move between the party inventory and storage. _InStorage
 * tracks which side has focus, and the tab buttons switch sides. The selected slot's whole stack
 * moves across on the Delete button or on a SendAcrossStorageEvent. After each move both lists are
 * rebuilt, focus is restored near the moved item, and focus falls back to the other side when a
 * list empties. ScrollNextPageEvent decides whether switching and highlights are allowed.
 */
using Calberix.GameSettings;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StorageController : MonoBehaviour 
{
	public GenerateInventoryItem				InventoryGenerator;
	public GameObject							InventoryHighlight;
	public GenerateStorageItem					StorageGenerator;
	public GameObject							StorageHighlight;

	/// <summary>
	/// The slot under the cursor, set by the selection hooks and used as the source of
	/// Delete-button moves.
	/// </summary>
	private ItemSlot							SelectedItemSlot;

	private bool								_InStorage = false;
	public bool InStorage { get { return _InStorage; } }

	/// <summary>
	/// Mirrors the last ScrollNextPageEvent's CanScroll value; when false it blocks side switching
	/// and Delete moves.
	/// </summary>
	private bool _CanSwitch = true;
	public bool CanSwitch { get { return _CanSwitch; } }

	#region Initialize and Cleanup
	void OnEnable()
	{
		EventManager.Instance.AddListener<SendAcrossStorageEvent>(SendItemAcross);
		EventManager.Instance.AddListener<ScrollNextPageEvent>(EnableSwitchBox);

		// Lists are rebuilt on every enable, and focusing the inventory is deferred to the
		// coroutine.
		RefreshStorage();
        StartCoroutine(WaitSelectFirstButton());
	}

	void OnDisable()
	{
        if (EventManager.Instance)
        {
            EventManager.Instance.RemoveListener<SendAcrossStorageEvent>(SendItemAcross);
        }
        
        if (EventSystem.current)
        {
            // Moves the event system's selection onto this object, away from the list buttons.
            EventSystem.current.SetSelectedGameObject(this.gameObject);
        }
    }
	#endregion

	#region Main Update
	void Update()
	{
		// Left acts only from storage and right only from inventory, so each press changes side at
		// most once.
		if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabL") && _CanSwitch && _InStorage)
		{
			FocusToInventory();
		}

		if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabR") && _CanSwitch && !_InStorage)
		{
			FocusToStorage();
		}

        if(CanSwitch && GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Delete") && SelectedItemSlot != null){
            // Sends the selected slot's whole stack through the same path the event uses.
            SendItemAcross(new SendAcrossStorageEvent(SelectedItemSlot.ItemMaster, SelectedItemSlot.Stack));
        }
    }
	#endregion

	#region Public Method
	/// <summary>
	/// Selection hook that plays the cursor sound. The object must carry an ItemInventoryData that
	/// holds an ItemSlot.
	/// </summary>
	public void SetSelectedItem(GameObject button)
	{
       
        WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Cursor_Moving);
        SelectedItemSlot = (ItemSlot)button.GetComponent<ItemInventoryData>().GetData();
    }

    /// <summary>
    /// Overload that accepts a null button, which clears the selection. It plays no sound.
    /// </summary>
    public void SetSelectedItem(Button button)
    {
        if (button != null)
        {
            SelectedItemSlot = (ItemSlot)button.GetComponent<ItemInventoryData>().GetData();
        }
        else
        {
            SelectedItemSlot = null;
        }
    }
	#endregion

	#region Storage Operation
	private void RefreshStorage()
	{
		if (StorageGenerator)
		{
			StorageGenerator.UpdateList();
		}

		if (InventoryGenerator)
		{
			InventoryGenerator.UpdateInventory();
		}

		// Announces the inventory change only after both lists are rebuilt.
		EventManager.Instance.TriggerEvent(new InventoryChangedEvent());
	}

    private IEnumerator WaitSelectFirstButton()
    {
        // Waits one frame after OnEnable started the rebuild, then focuses the inventory.
        yield return null;
        if (InventoryGenerator)
        {
            FocusToInventory();
        }
    }

    private void FocusToInventory()
	{
		// When the list has no button to focus, the scrollbar takes selection instead.
		if (!InventoryGenerator.FocusToFirstButton())
		{
			InventoryGenerator.ScrollerController.ScrollbarTarget.Select();
		}

		_InStorage = false;

		if (InventoryHighlight)
		{
			InventoryHighlight.SetActive(true);
		}

		if (StorageHighlight)
		{
			StorageHighlight.SetActive(false);
		}
	}

	private void FocusToStorage()
	{
		if (!StorageGenerator.FocusToFirstButton())
		{
			StorageGenerator.ScrollerController.ScrollbarTarget.Select();
		}

		_InStorage = true;

		if (InventoryHighlight)
		{
			InventoryHighlight.SetActive(false);
		}

		if (StorageHighlight)
		{
			StorageHighlight.SetActive(true);
		}
	}
	#endregion

	#region Focus Check
	void EnableSwitchBox(ScrollNextPageEvent e)
	{
		_CanSwitch = e.CanScroll;
		DisableFocusOnBoth(_CanSwitch);
	}

	/// <summary>
	/// Only the highlight of the focused side changes; the other side's highlight is left as it
	/// was.
	/// </summary>
	public void DisableFocusOnBoth(bool val)
	{
		if(_InStorage){
			if(StorageHighlight){
				StorageHighlight.SetActive(val);
			}	
		}else{
			if(InventoryHighlight){
				InventoryHighlight.SetActive(val);
			}
		}
	}
	#endregion

	#region Event Handler
	public void SendItemAcross(SendAcrossStorageEvent e)
	{
        WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Storage_Move_Objects);

        // Direction comes from focus: from storage, items go into the inventory, and otherwise
        // into storage.
        if (_InStorage)
		{
			// The item's button index is read before the move, while its button still exists.
			int tIndex = StorageGenerator.GetItemButtonIndex(e.Item._ID);
			PartyManager.Instance.Inventory.AddItems(e.Item, e.Amount);
			PartyManager.Instance.Storage.DeleteItemsByItemID(e.Item._ID, e.Amount);
			// True when the whole stack has left storage, which means its button is gone after the
			// rebuild.
			bool checkDeleted = PartyManager.Instance.Storage.GetItem(e.Item._ID, e.Item.ItemType) == null ? true : false;
			// The selected index is captured before the rebuild and is used only when the item's
			// button disappears.
			int selectedIndex = checkDeleted ? StorageGenerator.GetSelectedIndex() : 0;

            RefreshStorage();

            // Focus tries the moved item's button first, then the button at its old index, then
            // the scrollbar.
            if (!StorageGenerator.FocusToItemButton(e.Item._ID) && !StorageGenerator.FocusToButton(tIndex))
            {
                StorageGenerator.ScrollerController.ScrollbarTarget.Select();
            }

            

            if (checkDeleted)
			{
				// Steps back one place from the old selection, clamped at 0. A removed item at
				// index 4 moves focus to 3, and one at 0 stays at 0.
				int FocusIndex = selectedIndex - 1 >= 0 ? selectedIndex - 1 : 0;

				StorageGenerator.FocusToButton(FocusIndex);

                if (FocusIndex == 0)
                {
                    // At index 0 the selected slot is set straight from the first button.
                    SetSelectedItem(StorageGenerator.GetFirstButton());
                }

                // A storage list that is now empty hands focus back to the inventory.
                if (StorageGenerator.GetListCount() == 0)
				{
				    FocusToInventory();
                }

				// Inspects the newly selected item, or nothing when no slot is selected.
				EventManager.Instance.TriggerEvent(new InspectItemEvent(SelectedItemSlot != null ? SelectedItemSlot.ItemMaster : null));
			}
		}
		else
		{
			// Same steps as the storage branch with inventory and storage swapped, falling back to
			// storage when the inventory empties.
			int tIndex = InventoryGenerator.GetItemButtonIndex(e.Item._ID);

			
			PartyManager.Instance.Storage.AddItems(e.Item, e.Amount);
			PartyManager.Instance.Inventory.DeleteItemsByItemID(e.Item._ID, e.Amount);
			bool checkDeleted = PartyManager.Instance.Inventory.GetItem(e.Item._ID, e.Item.ItemType) == null ? true : false;
			int selectedIndex = checkDeleted ? InventoryGenerator.GetSelectedIndex() : 0;

			RefreshStorage();

			if (!InventoryGenerator.FocusToItemButton(e.Item._ID) && !InventoryGenerator.FocusToButton(tIndex))
			{
				InventoryGenerator.ScrollerController.ScrollbarTarget.Select();
			}

            

            if (checkDeleted)
			{
				int FocusIndex = selectedIndex - 1 >= 0 ? selectedIndex - 1 : 0;

				InventoryGenerator.FocusToButton(FocusIndex);

                if (FocusIndex == 0)
                {
                    SetSelectedItem(InventoryGenerator.GetFirstButton());
                }

				if (InventoryGenerator.GetListCount() == 0)
                {
					FocusToStorage();
				}

				EventManager.Instance.TriggerEvent(new InspectItemEvent(SelectedItemSlot != null ? SelectedItemSlot.ItemMaster : null));
			}
		}
	}
	#endregion

	#region Close Storage
	public void CloseStorage()
	{
		//Escape Storage Panel
		EventManager.Instance.TriggerEvent(new StorageUIEvent(false));
	}
	#endregion
}
