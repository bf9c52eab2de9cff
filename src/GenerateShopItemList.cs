/*
 * Builds the shop's item buttons for the current transaction type as an AbsObjectListGenerator.
 * Buy mode lists the selected shop model's items, sell mode lists every item in the party
 * inventory, and both hand the listed IDs to TransactionController.SetItemCart. Row-level setup,
 * such as the name and the buy or sell price, happens in the overridden hooks. Lookup helpers find
 * a button by item ID.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GenerateShopItemList : AbsObjectListGenerator
{
    public Button shopItemButton;

    public Scrollbar scrollBarShop;

    private ShopModel selectedShopModel;

    private List<string> sellItemID = new List<string>();

	public Text panelInfoText;

    // Use this for initialization
    void Start () {

    }

    /// <summary>
    /// Hands out the base class's button list object itself, not a copy.
    /// </summary>
    public List<Button> ShopItemButtons
    {
        get
        {
            return _ListButtons;
        }
    }

    public void UpdateListShop()
    {
        UpdateList();
    }


    /// <summary>
    /// Updates the shop sell list.
    /// </summary>
    void UpdateShopSellList()
    {
        sellItemID.Clear();

        for (int slot = 0; slot < PartyManager.Instance.Inventory.Items.Length; slot++)
        {
            // Each ItemSlot in every inventory slot yields one call, so an item held in several
            // slots is passed once per slot.
            foreach (ItemSlot item in PartyManager.Instance.Inventory.Items[slot])
            {
                Item currentItem = item.ItemMaster;
                // Key items are left out of the ID list, as CheckConditionPreUpdate
                // refuses their button when selling.
                UpdateEachButton(currentItem);

                if (CheckConditionPreUpdate(currentItem))
                    sellItemID.Add(currentItem._ID);
            }
        }

        TransactionController.Instance.SetItemCart(sellItemID);
    }

    void UpdateShopBuyList()
    {
        string currentShopId = ShopController.Instance.selectedShopModelId;

        // Searches in order for the first shop model whose ID matches the selected shop ID, then
        // copies its item IDs into a fresh ShopModel.
        for (int x = 0; x < CalberixBackend.Instance.CalberixDatabase.ShopModelData.Count; x++)
        {
            if (CalberixUtility.CompareString(CalberixBackend.Instance.CalberixDatabase.ShopModelData.Get(x)._ID, currentShopId))
            {
                selectedShopModel = new ShopModel();

                selectedShopModel._ID = CalberixBackend.Instance.CalberixDatabase.ShopModelData.Get(x)._ID;

                foreach (string itemId in CalberixBackend.Instance.CalberixDatabase.ShopModelData.Get(x).AllItemID)
                {
                    selectedShopModel.itemID.Add(itemId);
                }

                break;
            }

        }

        foreach (string itemId in selectedShopModel.itemID)
        {
            Item anItem = CalberixBackend.Instance.ItemData[itemId];
            UpdateEachButton(anItem);
        }

        // The cart receives the same list object the buttons were built from.
        TransactionController.Instance.SetItemCart(selectedShopModel.itemID);
    }

    public void ResetAmountItem()
    {
        // Only resets the amount label on each row; the cart contents are untouched.
        for (int b = 0; b < _ListButtons.Count; b++)
        {
            _ListButtons[b].GetComponent<ItemShopData>().SetAmount(0);
        }
    }

    protected override void StartLoopUpdate()
    {
        // Transaction types other than Buy and Sell build no rows.
        switch (TransactionController.Instance.CurrentTransactionType)
        {
            case TransactionController.TransactionType.Buy:
                UpdateShopBuyList();
                break;

            case TransactionController.TransactionType.Sell:
                UpdateShopSellList();
                break;
        }
    }

    protected override bool CheckConditionPreUpdate(object data)
    {
        if (TransactionController.Instance.CurrentTransactionType == TransactionController.TransactionType.Sell) {
            if (((Item)data).ItemType == Item.Type.Key) {
                return false;
            }
        }

        return true;

    }
    protected override void SetButtonName(Button button, System.Object data)
    {
        if (data is Item)
        {
            button.name = ((Item)data).GetName();
        }
    }
    protected override void AfterDataUpdatedProcess(IObjectData objectData, System.Object data)
    {
        // objectData must be an ItemShopData. The price label shows the sell price in sell mode
        // and the buy price in buy mode.
        switch (TransactionController.Instance.CurrentTransactionType)
        {
            case TransactionController.TransactionType.Buy:
                ((ItemShopData)objectData).SetAsBuyItem();
                break;

            case TransactionController.TransactionType.Sell:
                ((ItemShopData)objectData).SetAsSellItem();
                break;
        }
    }

    public bool FocusToItemButton(string id)
    {
        // Selects the first button holding the item ID and reports whether one was found.
        foreach (Button currentButton in _ListButtons)
        {
            if (currentButton.GetComponent<ItemShopData>().ItemData._ID.Equals(id))
            {
                currentButton.Select();
                return true;
            }
        }

        return false;
    }

	/// <summary>
	/// Returns the position of the first button holding the ID, or -1 if there is none: with IDs
	/// [a, b, c], "b" gives 1.
	/// </summary>
	public int GetItemIndex(string itemID)
	{
		int index = -1;
		for (int i = 0; i < _ListButtons.Count; i++) {
			if (_ListButtons[i].GetComponent<ItemShopData>().ItemData._ID.Equals (itemID)) {
				index = i;
				break;
			}
		}
		return index;
	}
}
