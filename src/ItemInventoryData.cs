/*
 * Holds one inventory slot for a list button and writes its icon, name, stack count and a target
 * letter into whichever UI fields are assigned. Data arrives through the ItemSlotData setter or
 * through SetData from a list generator. Selecting the button fills the description and weight and
 * raises InspectItemEvent. SendItemData raises SelectItemEvent, which PanelInventoryController
 * records as AssignedItem. SetAsNullData marks a placeholder that shows no data and inspects as
 * empty.
 */
using Calberix.core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemInventoryData : MonoBehaviour, IEventSystemHandler, ISelectHandler, IObjectData
{
    private ItemSlot _ItemSlotData;
    /// <summary>
    /// When true, the setter stores the slot without redrawing, SetData ignores input, and OnSelect
    /// reports an empty inspection.
    /// </summary>
    [SerializeField]
    private bool SetAsNullData;
    [SerializeField]
    private Image imageItem;
    [SerializeField]
    private Text textItemName;
    [SerializeField]
    private Text textAmountItem;
    [SerializeField]
    private Text textItemWeight;
    [SerializeField]
    private Text textItemDescription;
    [SerializeField]
    private Text textAOE;
    /// <summary>
    /// Item name cached when data is drawn. OnSelect reuses it, so before any draw the name text
    /// gets null.
    /// </summary>
    private string _NameItem;

    /// <summary>
    /// Assigning redraws at once, including the empty state for null, unless SetAsNullData is set.
    /// </summary>
    public ItemSlot ItemSlotData
    {
        get {
            return this._ItemSlotData; 
        }
        set
        {
             this._ItemSlotData = value;
             if (!SetAsNullData)
             {
                 this.SetItemData();
             }
        }
    }

    private void Start()
    {
        // The click handler is wired only when the object has a Button, and its body is empty.
        if (GetComponent<Button>())
        {
            GetComponent<Button>().onClick.AddListener(delegate ()
            {
                this.OnClickHandler();
            });
        }
    }

    private void OnEnable()
    {
        // Swaps the name text's font through CalberixBackend.FindFont on every enable.
        if (textItemName)
        {
            this.textItemName.font = CalberixBackend.Instance.FindFont(this.textItemName.font, true);
        }
    }

    private void OnClickHandler()
    {
    }

    public void SendItemData()
    {
        // Raises SelectItemEvent with the master item, so a slot must be assigned first.
        EventManager.Instance.TriggerEvent(new SelectItemEvent(((ItemSlot)this._ItemSlotData).ItemMaster));
    }

    public void OnSelect(BaseEventData eventData)
    {
        // For a null slot or a placeholder, listeners receive a null item.
        if (_ItemSlotData == null || this.SetAsNullData)
        {
            EventManager.Instance.TriggerEvent(new InspectItemEvent(null, true));
            return;
        }

        if (textItemDescription != null) {
            this.textItemDescription.text = this._ItemSlotData.ItemMaster.GetDescription();
        }
        if (textItemName != null) {
            this.textItemName.text = this._NameItem;
        }
        if (textItemWeight != null) {
            this.textItemWeight.text = this._ItemSlotData.ItemMaster.Weight.ToString();
        }
        EventManager.Instance.TriggerEvent(new InspectItemEvent(this._ItemSlotData.ItemMaster, true));
        // The current item is recorded only when a PauseUIController instance exists.
        if(PauseUIController.Instance)
        {
            PauseUIController.Instance.currInventoryItem = _ItemSlotData.ItemMaster;
        }
    }

    void SetItemData()
    {
        // Empty state: no icon, a bare x for the amount and no name. The object name, AOE text and
        // description are left as they were.
        if (_ItemSlotData == null)
        {
            if (imageItem != null) {
                this.imageItem.sprite = null;
            }
            if (textAmountItem != null) {
                this.textAmountItem.text = "x";
            }
            if (textItemName != null) {
                this.textItemName.text = string.Empty;
            }
            return;
        }
        // The GameObject is renamed after the item.
        this._NameItem = this._ItemSlotData.ItemMaster.GetName();
        this.gameObject.name = this._NameItem;
        if(imageItem != null) {
            this.imageItem.sprite = this._ItemSlotData.ItemMaster.Icon;
        }
        if (textAmountItem != null) {
            // A stack of 12 shows as x12.
            this.textAmountItem.text = "x" + this._ItemSlotData.Stack;
        }
        if (textItemName != null) {
            this.textItemName.text = this._NameItem;
        }

        // Only Healing and Magic consumables show the first character of their Target value's
        // name. Every other item clears the field.
        if (textAOE != null)
        {
            if (this._ItemSlotData.ItemMaster.ItemType == Item.Type.Consumable)
            {
                Consumable c = (Consumable)_ItemSlotData.ItemMaster;
                if(c.ConsumableType == Consumable.ConsumeType.Healing || c.ConsumableType == Consumable.ConsumeType.Magic)
                {
                    textAOE.text = ((Consumable)_ItemSlotData.ItemMaster).Target.ToString().Substring(0, 1);
                }
                else
                {
                    textAOE.text = string.Empty;
                }
            }
            else
            {
                textAOE.text = string.Empty;
            }
        }
    }

    public void UpdateData()
    {
        SetItemData();
    }

    /// <summary>
    /// Generator entry point. Non-ItemSlot values, including null, and placeholders are ignored, so
    /// the display keeps its old contents; otherwise it draws the same fields as SetItemData.
    /// </summary>
    public void SetData(object obj)
    {
        if (!(obj is ItemSlot) || this.SetAsNullData)
        {
            return;
        }

        this._ItemSlotData = (ItemSlot)obj;
        if (this._ItemSlotData == null)
        {
            if (imageItem != null) {
                this.imageItem.sprite = null;
            }
            if (textAmountItem != null) {
                this.textAmountItem.text = "x";
            }
            if (textItemName != null) {
                this.textItemName.text = string.Empty;
            }
            return;
        }
        this._NameItem = this._ItemSlotData.ItemMaster.GetName();
        this.gameObject.name = this._NameItem;
        if (imageItem != null) {
            this.imageItem.sprite = this._ItemSlotData.ItemMaster.Icon;
        }
        if (textAmountItem != null) {
            this.textAmountItem.text = "x" + this._ItemSlotData.Stack;
        }
        if (textItemName != null) {
            this.textItemName.text = this._NameItem;
        }

        if(textAOE != null)
        {
            if(this._ItemSlotData.ItemMaster.ItemType == Item.Type.Consumable)
            {
                Consumable c = (Consumable)_ItemSlotData.ItemMaster;
                if (c.ConsumableType == Consumable.ConsumeType.Healing || c.ConsumableType == Consumable.ConsumeType.Magic)
                {
                    textAOE.text = ((Consumable)_ItemSlotData.ItemMaster).Target.ToString().Substring(0, 1);
                }
                else
                {
                    textAOE.text = string.Empty;
                }
            }
            else
            {
                textAOE.text = string.Empty;
            }
        }
    }

    public object GetData()
    {
        return this._ItemSlotData;
    }

    /// <summary>
    /// Redraws from the stored slot. When that slot is null, SetData returns early and nothing
    /// changes.
    /// </summary>
    public void RefreshData()
    {
        this.SetData(_ItemSlotData);
    }
}
