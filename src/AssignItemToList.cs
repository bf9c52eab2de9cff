/*
 * Lets a button in the item list put its item into a party member's command slot. Start caches the
 * item from the sibling ItemInventoryData. Selecting the button opens the shared amount widget
 * over amountText and caps its range. Clicking runs AssignItem on the slot named by targetButton's
 * CommandButtonSet, then hides the widget. The member comes from PauseUIController's
 * selectedCharId, read again on each call.
 */
using Calberix.core;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AssignItemToList : MonoBehaviour, ICancelHandler, IEventSystemHandler, ISelectHandler, IDeselectHandler
{
    /// <summary>
    /// The command slot button whose CommandButtonSet panelPosition and slotPosition name the
    /// member's command; GenerateItemList sets it on each new list button.
    /// </summary>
    public UnityEngine.UI.Button targetButton
    {
        get
        {
            return this._targetButton;
        }
        set
        {
            this._targetButton = value;
        }
    }

    private void Start()
    {
        base.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate () {
                this.OnClickHandler();
        });
        // itemData is read only once, so the sibling ItemInventoryData must already hold its slot
        // when Start runs; a later slot change is not picked up here.
        itemData = base.GetComponent<ItemInventoryData>().ItemSlotData.ItemMaster;
    }

    private void OnClickHandler()
    {
        // assignAmount is read from the widget before the widget is hidden below.
        this.AssignItem(this.amountSetObject.GetComponent<SetAmountItemAssign>().assignAmount);
        this.wannaAssign = false;
        ChangeInteractableObject.EnableAllButtonInParent(this.transform.parent.gameObject, false);
        this.amountSetObject.SetActive(false);
    }

    public void OnSelect(BaseEventData eventData)
    {
        var charData = PartyManager.Instance.GetCharacter(PauseUIController.Instance.selectedCharId);
        var panelPosition = this._targetButton.GetComponent<CommandButtonSet>().panelPosition;
        var slotPosition = this._targetButton.GetComponent<CommandButtonSet>().slotPosition;
        this.amountSetObject.SetActive(true);
        var amountPosition = this.amountText.transform.position;
        this.amountSetObject.transform.position = amountPosition;
        // Takes the stack of the last matching-ID slot in this item type's inventory list, or 0 if
        // none matches.
        int maxStackInInventory = 0;
        foreach (ItemSlot slot in PartyManager.Instance.Inventory.Items[(int)this.itemData.ItemType])
        {
            if (slot.ItemMaster._ID == this.itemData._ID)
            {
                maxStackInInventory = slot.Stack;
            }
        }
        // Room left in the command's item slot: with MaxItem 10 and 3 already there it is 7, and
        // with 12 there -2 clamps to 0. The widget cap is the smaller of this and the inventory
        // stack, so 7 room and 5 owned gives 5.
        int maxStack = charData.MaxItem;
        maxStack -= charData.Items[charData.GetCommand(panelPosition, slotPosition).CommandValue].Stack;
        maxStack = Mathf.Clamp(maxStack, 0, charData.MaxItem);
        
        this.amountSetObject.GetComponent<SetAmountItemAssign>().maxStack = Mathf.Min(maxStack, maxStackInInventory);
        this.amountSetObject.GetComponent<SetAmountItemAssign>().Reset();
        this.wannaAssign = true;
    }
    
    private void AssignItem(int amount)
    {
        // The member is looked up again at click time rather than reused from OnSelect.
        this.selectedCharId = PauseUIController.Instance.selectedCharId;
        MainCharacter selectedCharacter = PartyManager.Instance.GetCharacter(this.selectedCharId);
        // Without a CommandButtonSet on the target there is no slot to fill, so nothing changes.
        if (this._targetButton.GetComponent<CommandButtonSet>() == null)
        {
            return;
        }

        int commandValue;
        var panelPosition = this._targetButton.GetComponent<CommandButtonSet>().panelPosition;
        var slotPosition = this._targetButton.GetComponent<CommandButtonSet>().slotPosition;
        // CommandValue is the index into the member's Items list that receives the item, the same
        // slot OnSelect measured.
        commandValue = selectedCharacter.GetCommand(panelPosition, slotPosition).CommandValue;

        // Returns the first other slot already holding this item ID before filling the command's
        // slot; the loop stops after one match, so at most one such slot is returned per call.
        int slotIndex = 0;
        foreach (ItemSlot slot in selectedCharacter.Items)
        {
            if (slot.ItemMaster != null && slot.ItemMaster._ID == this.itemData._ID && slotIndex != commandValue)
            {
                selectedCharacter.ReturnItem(slotIndex);
                break;
            }
            slotIndex++;
        }

        // The member's slot is the party inventory's own stack (AddItems points it there), so no
        // stock leaves the inventory.
        selectedCharacter.AddItems(this.itemData, commandValue);
        // The command type is set after adding, which marks the slot as an item command.
        selectedCharacter.GetCommand(panelPosition, slotPosition).CommandType = (int)CommandTypes.Item;
    }

    public void OnCancel(BaseEventData eventData)
    {
        // Cancel hides the amount widget but leaves wannaAssign unchanged; OnDeselect clears it.
        this.amountSetObject.SetActive(false);
        ChangeInteractableObject.EnableAllButtonInParent(this.transform.parent.gameObject, false);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        this.wannaAssign = false;
    }

    private Item itemData;
    private string selectedCharId;
    private Button _targetButton;
    /// <summary>
    /// Not serialized, so it starts false; it is true only from OnSelect until deselect or click.
    /// </summary>
    [NonSerialized]
    public bool wannaAssign;
    public GameObject amountSetObject;
    public Text amountText;

}
