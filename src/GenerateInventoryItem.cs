/*
 * Fills the inventory list from the party inventory, with one button per slot of the item types
 * chosen for the current tab, filtered by usability. StartLoopUpdate walks each type list in
 * ItemTypeGenerated and passes every slot to the inherited UpdateEachButton.
 * CheckConditionPreUpdate accepts or rejects a slot, and SetButtonName names its button after the
 * item. The lookup methods search the generated buttons by item ID, so callers can restore focus
 * after a rebuild.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GenerateInventoryItem : AbsObjectListGenerator
{
    /// <summary>
    /// Indices into PartyManager.Inventory.Items. PanelInventoryController overwrites this field
    /// and UsabilityTypeGenerated on each tab shift.
    /// </summary>
    public List<Item.Type> ItemTypeGenerated;
    public Item.UsabilityType UsabilityTypeGenerated;
    public Scrollbar scrollBarInventory;

    public GenerateInventoryItem()
    {
    }

    private void Awake()
    {
    }

    public void UpdateInventory()
    {
        UpdateList();
    }

    /// <summary>
    /// Linear search by item ID: the first match wins, and null means no button shows that item.
    /// </summary>
    public Button GetItemButton(string id)
    {
        foreach (Button button in _ListButtons)
        {
            if (button.GetComponent<ItemInventoryData>().ItemSlotData.ItemMaster._ID.Equals(id))
            {
                return button;
            }
        }
        return null;
    }

    /// <summary>
    /// Same search as GetItemButton, but it returns the position, or -1 if the item is absent.
    /// </summary>
    public int GetItemButtonIndex(string id)
    {
        for (int i = 0; i < _ListButtons.Count; i++)
        {
            if (_ListButtons[i].GetComponent<ItemInventoryData>().ItemSlotData.ItemMaster._ID.Equals(id))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Selects the first button whose item ID matches. False leaves the selection unchanged, so the
    /// caller can fall back.
    /// </summary>
    public bool FocusToItemButton(string id)
    {
        for (int i = 0; i < _ListButtons.Count; i++)
        {
            if (_ListButtons[i].GetComponent<ItemInventoryData>().ItemSlotData.ItemMaster._ID.Equals(id))
            {
                _ListButtons[i].Select();
                return true;
            }
        }
        return false;
    }

    protected override void StartLoopUpdate()
    {
        foreach (Item.Type itemType in ItemTypeGenerated)
        {
            foreach (var itemSlot in PartyManager.Instance.Inventory.Items[(int)itemType])
            {
                UpdateEachButton(itemSlot);
            }
        }
    }

    /// <summary>
    /// Non-ItemSlot data is rejected. Usable accepts every item, and AllCraftable accepts only
    /// WeaponCraftable or ArmorCraftable. Any other setting needs an exact Usability match.
    /// </summary>
    protected override bool CheckConditionPreUpdate(object data)
    {
        if (!(data is ItemSlot))
        {
            return false;
        }
        Item item = ((ItemSlot)data).ItemMaster;
        if (UsabilityTypeGenerated != Item.UsabilityType.Usable && UsabilityTypeGenerated != Item.UsabilityType.AllCraftable)
        {
            if (item.Usability != UsabilityTypeGenerated)
            {
                return false;
            }
        }
        else
        {
            if (UsabilityTypeGenerated == Item.UsabilityType.AllCraftable)
            {
                if (item.Usability != Item.UsabilityType.WeaponCraftable && item.Usability != Item.UsabilityType.ArmorCraftable)
                {
                    return false;
                }
            }
        }
        return true;
    }

    protected override void SetButtonName(Button button, object data)
    {
        button.name = ((ItemSlot)data).ItemMaster.GetName();
    }

    protected override void AfterDataUpdatedProcess(IObjectData objectData, object data)
    {
    }
}
