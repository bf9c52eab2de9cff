/*
 * Holds one shop row's item and pushes its data into optional UI labels, skipping any label left
 * unassigned. SetData fills the name, weight, owned count, area letter and icon. It then decides
 * the sold-out state that AddToCartShop reads to block cart changes. Price labels are written by
 * ItemPrice or by SetAsBuyItem and SetAsSellItem, which the list generator calls for each
 * transaction type. Selecting the row shows the item description and raises an InspectItemEvent.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ItemShopData : MonoBehaviour, IObjectData, ISelectHandler
{
    private Item _ItemData;
    private int _ItemStack;
    private int _ItemPrice;

	public Text panelInfoText;

    public Image ImageItem;
    public Text TextItemName;
    public Text TextItemWeight;
    public Text TextItemInPossession;
    public Text TextItemAmount;
    public Text TextItemPrice;
    public Text TextItemAOE;

    public GameObject SoldOutObject;

    private bool _SoldOut;

    void OnEnable()
    {
        if (TextItemName)
        {
            // Each time the row is enabled, the name label's font is replaced with the one
            // CalberixBackend.FindFont returns.
            TextItemName.font = CalberixBackend.Instance.FindFont(TextItemName.font, true);
        }
    }

    public Item ItemData
    {
        get
        {
            return _ItemData;
        }
        set
        {
            _ItemData = value;
        }
    }

    public int ItemStack
    {
        // Keeps the possession label in step with the stored count.
        set
        {
            _ItemStack = value;

            if (TextItemInPossession)
            {
                TextItemInPossession.text = _ItemStack.ToString();
            }
        }
        get
        {
            return _ItemStack;
        }
    }

    public int ItemPrice
    {
        set
        {
            _ItemPrice = value;

            if (TextItemPrice)
            {
                TextItemPrice.text = _ItemPrice.ToString();
            }
        }
        get
        {
            return _ItemPrice;
        }
    }

    public bool IsSoldOut
    {
        get {
            return _SoldOut;
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
		if (panelInfoText) {
			panelInfoText.text = _ItemData.GetDescription ();
		}
		EventManager.Instance.TriggerEvent (new InspectItemEvent (_ItemData, true));
    }

    public void SetAmount(int amount)
    {
        if (TextItemAmount)
        {
            TextItemAmount.text = amount.ToString();
        }
    }

    /// <summary>
    /// Writes the label only; _ItemPrice and the ItemPrice getter keep their earlier value.
    /// </summary>
    public void SetAsSellItem()
    {
        if (_ItemData == null)
        {
            return;
        }

        if (TextItemPrice)
        {
            TextItemPrice.text = _ItemData.SellPrice.ToString();
        }
    }

    public void SetAsBuyItem()
    {
        if (_ItemData == null)
        {
            return;
        }

        if (TextItemPrice)
        {
            TextItemPrice.text = _ItemData.BuyPrice.ToString();
        }
    }

    #region IObjectData implementation

    public void SetData(System.Object obj)
    {
        // A null argument also fails the type test, so the row keeps its previous item.
        if (!(obj is Item))
        {
            return;
        }

        _ItemData = (Item)obj;

        if (TextItemName)
        {
            TextItemName.text = _ItemData.GetName();
        }

        if (TextItemWeight)
        {
            TextItemWeight.text = _ItemData.Weight.ToString();
        }

        if (TextItemInPossession)
        {
            // The owned count is fetched only when the possession label exists; otherwise
            // _ItemStack keeps its old value.
            _ItemStack = PartyManager.Instance.Inventory.GetStackItem(_ItemData);
            TextItemInPossession.text = _ItemStack.ToString();
        }

        if (TextItemAOE) {
            // Only Healing and Magic consumables show a letter, which is the first character of
            // their Target value's name. Every other item clears the label.
            if (_ItemData.ItemType == Item.Type.Consumable) {
                if (((Consumable)_ItemData).ConsumableType == Consumable.ConsumeType.Healing ||  ((Consumable)_ItemData).ConsumableType == Consumable.ConsumeType.Magic) {
                    TextItemAOE.text = ((Consumable)_ItemData).Target.ToString().Substring(0,1);
                }
                else {
                    TextItemAOE.text = string.Empty;
                }
            }
            else {
                TextItemAOE.text = string.Empty;
            }

        }

        if (ImageItem)
        {
            ImageItem.sprite = _ItemData.Icon;
        }

        // Every call sets the sold-out state afresh. A key item is sold out if the inventory
        // already holds it. Otherwise, if it carries a Blueprint effect, it is sold out once a
        // blueprint whose ID equals that effect's value is unlocked. All other items are
        // available.
        if (_ItemData.ItemType == Item.Type.Key) {
            // kalau ada di inventory set sofd out
            if (PartyManager.Instance.Inventory.Contains(_ItemData)) {
                SetAsSoldOut(true);
            }
            else {
                Key.KeyEffect blueprint = ((Key)_ItemData).ItemEffect.Find(x => x._Attribute == Calberix.core.MiscAttribute.Blueprint);

                // berarti ini blue print
                if (blueprint != null) {
                    if (PartyManager.Instance.UnlockedBlueprints.Find(x => x.ID.Equals(blueprint._Value)) != null) {
                        SetAsSoldOut(true);
                    }
                    else {
                        SetAsSoldOut(false);
                    }
                }
                else {
                    SetAsSoldOut(false);
                }
            }   
        }
        else {
            SetAsSoldOut(false);
        }
    }

    public object GetData()
    {
        return _ItemData;
    }

    /// <summary>
    /// Re-runs SetData with the current item, which picks up new inventory counts and unlock state.
    /// </summary>
    public void RefreshData()
    {
        SetData(_ItemData);
    }

    void SetAsSoldOut(bool soldOut)
    {
        _SoldOut = soldOut;

        if (SoldOutObject)
        {
            SoldOutObject.SetActive(soldOut);
        }
    }


    #endregion
}
