/*
 * Runs the pause-menu inventory buttons as a small state machine. Each button's Action decides
 * what a click does, and many steps rewrite Action on this button or on sibling command buttons so
 * that the next click continues the flow: DropAmount and Drop alternate, Assign leads to
 * AssignToCharacter and then AssignToCommandSlot, and SwapCommand leads to ConfirmSwap. Clicks
 * read shared state from the pause and inventory panel singletons: the selected character, the
 * current and assigned item, and the arranged command slot. They also toggle those panels' blocker
 * objects. Item use goes through UseItem, which picks targets, consumes the item, and may queue
 * learned-magic and skill pop-ups that a coroutine shows one at a time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Calberix.core;

public class ActionInventoryButton : MonoBehaviour
{
    /// <summary>
    /// The step a click performs. Several steps overwrite this value on buttons so that the
    /// following click carries on the flow.
    /// </summary>
    public enum InventoryAction
    {
        Use,
        Drop,
        OpenActionOption,
        OpenCharacterList,
        OpenCommandSlotOption,
        UseToCharacter,
        DropAmount,
        Assign,
        AssignToCharacter,
        AssignToCommandSlot,
        ArrangeItemSlot,
        SwapCommand,
        ConfirmSwap,
        ReturnItem

    }
    public InventoryAction Action;
    public WwiseManager.UIFX ForbiddenActionSound;
    /// <summary>
    /// Character id read once in Start from an IDChar component on the same object. It stays null
    /// when there is none, and it is passed to the attribute refresh after a successful use.
    /// </summary>
    private string _IdChar;
    /// <summary>
    /// Amount chosen in the set-amount pop-up, delivered by SetAmountEvent while a drop is pending.
    /// It fills the discard text and is the count that WaitToDrop deletes.
    /// </summary>
    private int _actionAmount;
    private NavigationButtonData _NavigationData;
    /// <summary>
    /// Magic and skills gained after an attribute item. The notification coroutine reads them from
    /// the front, and each pop-up's close callback removes the first entry.
    /// </summary>
    private List<LockedMagic> _GainedMagic;
    private List<LockedSkill> _GainedSkill;
    private Item _ChoosenItem;
    public int ActionButtonNum;
    /// <summary>
    /// Optional. It is shown when assigning starts and hidden once the command panel is entered in
    /// GoToCommandItem.
    /// </summary>
    public GameObject CommandBlocker;
    // Use this for initialization
    void Start()
    {
        if (this.GetComponent<IDChar>() != null)
        {
            this._IdChar = this.GetComponent<IDChar>()._ID;
        }
         // The click is routed through OnClickHandler, which reads Action at click time. Changes
         // other buttons make to Action therefore take effect on the next click without rewiring
         // the listener.
         this.GetComponent<Button>().onClick.AddListener(delegate
        {
            this.OnClickHandler();
        });
        this._NavigationData = this.GetComponent<NavigationButtonData>();
    }

    /// <summary>
    /// Subscribed only in the DropAmount step and removed at the start of the following Drop step,
    /// so the amount comes from a single pop-up.
    /// </summary>
    void SetAmountEventHandler(SetAmountEvent e)
    {
        this._actionAmount = e.Amount;
    }

    /// <summary>
    /// Every click first raises ActionBlocker and lowers MemberBlocker before branching. Later
    /// steps such as CancelDropItem, WaitToDrop and OpenActionMenu lower ActionBlocker again.
    /// </summary>
    void OnClickHandler()
    {
        var invItem = PauseUIController.Instance.currInventoryItem;
        var navigation = this.GetComponent<Button>().navigation;
        MainCharacter character = PartyManager.Instance.GetCharacter(PauseUIController.Instance.selectedCharId);
        var assignCommand = PanelInventoryController.Instance.AssignCommandToArrange;
        PanelInventoryController.Instance.ActionBlocker.SetActive(true);
        PanelInventoryController.Instance.MemberBlocker.SetActive(false);
        // Null when the parent has no GenerateCharacterSelection; the Assign and AssignToCharacter
        // branches check it before use.
        var characterSelection = this.transform.parent.GetComponent<GenerateCharacterSelection>();
        switch (this.Action)
        {
            case InventoryAction.Use:
                {
                    invItem = PauseUIController.Instance.currInventoryItem;

                    //set next button action as use to character
                    PanelInventoryController.Instance.ChangeShownMembersConfirm(InventoryAction.UseToCharacter);
                    //set the ui to show character list

                    PanelInventoryController.Instance.GoToSelectChar();
                    break;
                }
            case InventoryAction.Drop:
                {
                    //unsubscribe set amount event
                    EventManager.Instance.RemoveListener<SetAmountEvent>(this.SetAmountEventHandler);

                    //close all pop up
                    PopUpUI.CloseAllPopUp(true);

                    //call a yes/no pop up
                    var popText = CalberixBackend.Instance.GetLanguageData("L_DiscardItem", true).Replace("</itemamount>", this._actionAmount.ToString()).Replace("</itemname>", invItem.GetName());
                    // Yes leads to DropItem, which defers the deletion by one frame. No only
                    // lowers ActionBlocker again.
                    PopUpUI.CallChoicePopUp(popText, this.DropItem, this.CancelDropItem);

                    //change action to drop amount for the next button
                    this.Action = InventoryAction.DropAmount;
                    if(this._NavigationData != null)
                    {
                        this._NavigationData.ChangeToLastNavigation();
                    }
                    break;
                }
            case InventoryAction.DropAmount:
                {
                    //get the item amount
                    var totalAmount = 1;
                    // Finds the stack size of the current item in its type's slot list, which
                    // becomes the pop-up's maximum amount. If no slot matches, the maximum stays
                    // at 1.
                    foreach (ItemSlot slot in PartyManager.Instance.Inventory.Items[(int)invItem.ItemType])
                    {
                        if (slot.ItemMaster._ID == invItem._ID)
                        {
                            totalAmount = slot.Stack;
                            break;
                        }
                    }

                    //call set amount pop up
                    EventManager.Instance.AddListener<SetAmountEvent>(this.SetAmountEventHandler);
                    PopUpUI.CallSetAmountPopUp(totalAmount, this.gameObject, new Vector2());
                    if (this._NavigationData != null)
                    {
                        // This button's navigation is cleared while the amount pop-up is open; the
                        // Drop step restores it with ChangeToLastNavigation.
                        this._NavigationData.ChangeToNone(this.GetComponent<Button>());
                    }
                    this.Action = InventoryAction.Drop;
                    break;
                }
            case InventoryAction.OpenActionOption:
                {
                    this.OpenActionMenu();
                    break;
                }
            case InventoryAction.UseToCharacter:
                {
                    // The panel state set by OpenActionMenu tells where the item comes from.
                    // OpenActionList means the inventory list; OpenActionCommandSlot means the
                    // arranged command slot.
                    if (PanelInventoryController.Instance.CurrentState == PanelInventoryController.InventoryState.OpenActionList)
                    {
                        if (this.UseItem(true))
                        {
                            //trigger inventory changed event
                            EventManager.Instance.TriggerEvent(new InventoryChangedEvent());

                            //refresh the current health attribute
                            if (this.GetComponent<ShowCharacterHealth>() != null)
                            {
                                this.GetComponent<ShowCharacterHealth>().RefreshData();
                            }

                            //refresh the current attribute
                            if (this.GetComponent<ShowCharacterAttribute>() != null && this.GetComponent<IDChar>() != null)
                            {
                                this.GetComponent<ShowCharacterAttribute>().RefreshData(this._IdChar);
                            }

                            // The item's button index is read before the inventory is rebuilt, so
                            // the list can refocus at the same position if the item runs out.
                            var lastIndex = PanelInventoryController.Instance.PanelInventoryList.GetComponent<GenerateInventoryItem>().GetItemButtonIndex(PanelInventoryController.Instance.AssignedItem._ID);
                            //update items
                            PanelInventoryController.Instance.UpdateAllCharacterCommand();
                            PanelInventoryController.Instance.UpdateInventory();
                            // When the last unit has been used, focus returns to the list at the
                            // old index and the member buttons are disabled.
                            if (!PartyManager.Instance.Inventory.Contains(PanelInventoryController.Instance.AssignedItem))
                            {
                                PanelInventoryController.Instance.BackToInventoryList(lastIndex);
                                PanelInventoryController.Instance.DisableShownMembersBtn();
                            }
                        }
                        else
                        {
                            // On failure, the list object is switched off and on again and focus
                            // returns to its first entry.
                            PanelInventoryController.Instance.PanelInventoryList.SetActive(false);
                            PanelInventoryController.Instance.PanelInventoryList.SetActive(true);
                            PanelInventoryController.Instance.BackToInventoryList(0);
                            PanelInventoryController.Instance.DisableShownMembersBtn();
                        }
                    }
                    else if (PanelInventoryController.Instance.CurrentState == PanelInventoryController.InventoryState.OpenActionCommandSlot)
                    {
                        // Passing false makes UseItem consume from the selected character's
                        // command slot instead of the inventory.
                        if (this.UseItem(false))
                        {
                            var selectedChar = PauseUIController.Instance.selectedCharId;
                            var memberPreview = PanelInventoryController.Instance.GetShownMembersObjectById(selectedChar);
                            if (memberPreview.GetComponent<ShowCharacterHealth>() != null)
                            {
                                memberPreview.GetComponent<ShowCharacterHealth>().RefreshData();
                            }
                            // Only the selected member's health preview and the arranged slot's
                            // command display are refreshed on this path.
                            PanelInventoryController.Instance.AssignCommandToArrange.GetComponent<CommandButtonSet>().SetCommand();
                        }
                        else
                        {
                            this.GetComponent<CancelInventoryButton>().OnCancel();
                        }
                    }
                    break;
                }
            // Starts assigning. Member buttons are set to confirm with AssignToCharacter, the
            // command area is covered by CommandBlocker when one is set, and a
            // ComparingEvent(true) is raised.
            case InventoryAction.Assign:
                {
                    //set next button action as assign to character
                    PanelInventoryController.Instance.ChangeShownMembersConfirm(InventoryAction.AssignToCharacter);

                    //set the ui to show character list
                    PanelInventoryController.Instance.GoToSelectChar();

                    if (CommandBlocker != null)
                        CommandBlocker.SetActive(true);

                    if (characterSelection)
                    {
                        characterSelection.EnableAllButton(this.GetComponent<Button>());
                    }
					
                    EventManager.Instance.TriggerEvent(new ComparingEvent(true));
                    break;
                }
            case InventoryAction.AssignToCharacter:
                {
                    // Enters this character's command panel and leaves only this member button
                    // usable. Every command button in the panel then switches to
                    // AssignToCommandSlot, so the next click places the item.
                    GoToCommandItem();

                    if (characterSelection)
                    {
                        characterSelection.DisableButtonBut_this_Button(this.GetComponent<Button>());
                    }

                    //set next button action as assign to command slot
                    if(this.GetComponent<CharacterPreview>() != null)
                    {
                        var panelCommand = this.GetComponent<CharacterPreview>().PanelCommandItem;
                        foreach (var btnAction in panelCommand.GetComponentsInChildren<ActionInventoryButton>())
                        {
                            btnAction.Action = InventoryAction.AssignToCommandSlot;
                        }
                    }

                    break;
                }
            case InventoryAction.ArrangeItemSlot:
                {
                    // Same entry into the command panel as AssignToCharacter, but the command
                    // buttons switch to OpenCommandSlotOption so a click opens the slot options.
                    GoToCommandItem();
                    //set next button action as open command slot option
                    if (this.GetComponent<CharacterPreview>() != null)
                    {
                        var panelCommand = this.GetComponent<CharacterPreview>().PanelCommandItem;
                        foreach (var btnAction in panelCommand.GetComponentsInChildren<ActionInventoryButton>())
                        {
                            btnAction.Action = InventoryAction.OpenCommandSlotOption;
                        }
                    }

                    break;
                }
            case InventoryAction.AssignToCommandSlot:
                {
                    // Only command buttons that carry AssignCommandMagicItemToChar act on this
                    // step.
                    if(this.GetComponent<AssignCommandMagicItemToChar>() != null)
                    {
                        this.GetComponent<AssignCommandMagicItemToChar>().AssignCommand();
                    }
                    break;
                }
            case InventoryAction.OpenCommandSlotOption:
                {
                    this.OpenActionMenu();
                    break;
                }
            case InventoryAction.SwapCommand:
                {
                    // assignCommand is the slot chosen earlier (AssignCommandToArrange).
                    // SwapCommand is invoked on it first, then every command button of the
                    // selected character switches to ConfirmSwap, so the next chosen slot
                    // completes the swap.
                    assignCommand.SwapCommand();

                    var panelCommand = PanelInventoryController.Instance.GetShownMembersObjectById(PauseUIController.Instance.selectedCharId).GetComponent<CharacterPreview>().PanelCommandItem;
                    foreach (var btnAction in panelCommand.GetComponentsInChildren<ActionInventoryButton>())
                    {
                        btnAction.Action = InventoryAction.ConfirmSwap;
                    }

                    this.GetComponent<CancelInventoryButton>().OnCancel();

                    break;
                }
            case InventoryAction.ConfirmSwap:
                {
                    if (this.GetComponent<AssignCommandMagicItemToChar>() != null)
                    {
                        // The clicked slot replaces assignCommand when it has its own
                        // AssignCommandMagicItemToChar; otherwise the earlier slot is reused.
                        assignCommand = this.GetComponent<AssignCommandMagicItemToChar>();
                    }
                    assignCommand.SwapCommand();
                    var panelCommand = PanelInventoryController.Instance.GetShownMembersObjectById(PauseUIController.Instance.selectedCharId).GetComponent<CharacterPreview>().PanelCommandItem;
                    foreach (var btnAction in panelCommand.GetComponentsInChildren<ActionInventoryButton>())
                    {
                        // After the swap, every command button is redrawn and returns to
                        // OpenCommandSlotOption.
                        btnAction.GetComponent<CommandButtonSet>().SetCommand();
                        btnAction.Action = InventoryAction.OpenCommandSlotOption;
                    }

                    break;
                }
            case InventoryAction.ReturnItem:
                {
                    //if return weapon, player will get unique weapon in inventory and character command will be set to nothing

                    character.ReturnItem(character.GetCommand(assignCommand.panelPosition, assignCommand.slotPosition).CommandValue);
                    assignCommand.GetComponent<CommandButtonSet>().SetCommand();
                    PanelInventoryController.Instance.UpdateInventory();
                    this.GetComponent<CancelInventoryButton>().OnCancel();
                    break;
                }

        }
    }

    /// <summary>
    /// Consumes PanelInventoryController.AssignedItem for the selected character, either from the
    /// inventory or from command slot AssignCommandToArrange.valueId. Returns false for a null or
    /// non-consumable item, or when the underlying use fails. A healing item that restores Health,
    /// when any target is already at full health, plays ForbiddenActionSound and returns true
    /// without consuming anything, so the caller takes its success branch.
    /// </summary>
    private bool UseItem(bool isFromInventory)
    {
        var charId = PauseUIController.Instance.selectedCharId;
        var currentItem = PanelInventoryController.Instance.AssignedItem;
        var targetCharacters = new List<string>();
        if (currentItem == null || currentItem.ItemType != Item.Type.Consumable)
        {
            return false;
        }
        else
        {
            var currentConsumable = (Consumable)currentItem;
            var character = PartyManager.Instance.GetCharacter(charId);
            // Targets come from the item's target type; see SetTargetUseItem.
            targetCharacters = this.SetTargetUseItem(currentConsumable, charId);

            //condition: use restore health item when characters have full hp
            if (currentConsumable.ConsumableType == Consumable.ConsumeType.Healing)
            {
                var healingItem = ((ConsumableHealing)currentConsumable);
                // Only the first Health entry matters; the break after the target loop stops the
                // scan of further attributes.
                foreach (var attributeValue in healingItem.RestoredAttributes)
                {
                    if (attributeValue._Attribute == Attribute.Health)
                    {
                        // One full target is enough to block the whole use. For example, with
                        // three targets from an All item, one member at Value 100 of MaxValue 100
                        // stops it.
                        for (int i = 0; i < targetCharacters.Count; i++)
                        {
                            var health = PartyManager.Instance.GetCharacter(targetCharacters[i]).Health;
                            if (health.Value >= health.MaxValue)
                            {
                                WwiseManager.Instance.PlaySFX(this.ForbiddenActionSound);
                                return true;
                            }
                        }

                        break;
                    }
                }
            }

            if (isFromInventory)
            {
                if (!PartyManager.Instance.Inventory.UseItem(currentItem._ID, targetCharacters))
                {
                    return false;
                }
            }
            else
            {
                var commandSlotPosition = PanelInventoryController.Instance.AssignCommandToArrange.valueId;
                // Here a false result from character.UseItem is treated as failure.
                if (!character.UseItem(commandSlotPosition, targetCharacters))
                {
                    return false;
                }
            }
            

            // After an attribute item, newly learned magic and skills are fetched. If there are
            // any, the coroutine shows them one by one. The lists are kept in fields so the pop-up
            // close callbacks can shrink them.
            if(currentConsumable.ConsumableType == Consumable.ConsumeType.Attributes)
            {
                this._GainedMagic = character.LearnMagic(true);
                this._GainedSkill = character.LearnNormalSkill(true);
                if (this._GainedMagic.Count > 0 || this._GainedSkill.Count > 0)
                {
                    StartCoroutine(this.NotifGainedMagicSkill());
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Shows one pop-up per gained magic, then one per gained skill. Before opening the next
    /// pop-up, it waits frame by frame until a close callback removes the front entry and the count
    /// drops. If a pop-up is never closed, the coroutine keeps waiting.
    /// </summary>
    private IEnumerator NotifGainedMagicSkill()
    {
        // The first pop-up opens only after the frame in which the item was used has finished
        // rendering.
        yield return new WaitForEndOfFrame();
        while (this._GainedMagic.Count > 0)
        {
            var count = this._GainedMagic.Count;
            this.PopUpLearnMagic();
            while (this._GainedMagic.Count == count)
            {
                yield return null;
            }
        }
        while (this._GainedSkill.Count > 0)
        {
            var count = this._GainedSkill.Count;
            this.PopUpLearnSkill();
            while (this._GainedSkill.Count == count)
            {
                yield return null;
            }
        }
    }
    private void PopUpLearnMagic()
    {
        LockedMagic newMagic = this._GainedMagic[0];
        WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Receive_Item);
        // A PreviousMagicId of -1 selects the learn text. Otherwise the previous magic is looked
        // up so the upgrade text names both the old magic (</skillname1>) and the new one
        // (</skillname2>).
        if (newMagic.PreviousMagicId == -1)
        {
            var popText = CalberixBackend.Instance.GetLanguageData("L_LearnSkill", true).Replace("</skillname>", this._GainedMagic[0].Magic.GetName());
            PopUpUI.CallNotifPopUp(popText, this.NextNewMagic, 0f);
        }
        else
        {
            //MAGIC POINTS UPGRADED
            Magic previousMagic = CalberixBackend.Instance.GetMagic(newMagic.PreviousMagicId);
            var popText = CalberixBackend.Instance.GetLanguageData("L_SkillUpgraded", true).Replace("</skillname2>", this._GainedMagic[0].Magic.GetName()).Replace("</skillname1>", previousMagic.GetName());
            PopUpUI.CallNotifPopUp(popText, this.NextNewMagic, 0f);
        }
    }
    /// <summary>
    /// Close callback of the magic pop-up. Removing the front entry is what lets the coroutine move
    /// to the next pop-up.
    /// </summary>
    private void NextNewMagic()
    {
        this._GainedMagic.RemoveAt(0);
    }

    private void PopUpLearnSkill()
    {
        LockedSkill newSkill = this._GainedSkill[0];
        WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Receive_Item);
        // A null or empty PreviousSkillId selects the learn text; otherwise the upgrade text names
        // the previous and the new skill.
        if (string.IsNullOrEmpty(newSkill.PreviousSkillId))
        {
            //MSG this._GainedSkill[0].Skill.GetName() IS LEARNED
            var popText = CalberixBackend.Instance.GetLanguageData("L_LearnSkill", true).Replace("</skillname>", this._GainedSkill[0].Skill.GetName());
            PopUpUI.CallNotifPopUp(popText, this.NextNewSkill, 0f);
        }
        else
        {
            //MSG this._GainedSkill UPGRADED
            NormalSkill previousSkill = CalberixBackend.Instance.GetNormalSkill(newSkill.PreviousSkillId);
            var popText = CalberixBackend.Instance.GetLanguageData("L_SkillUpgraded", true).Replace("</skillname2>", this._GainedSkill[0].Skill.GetName()).Replace("</skillname1>", previousSkill.GetName());
            PopUpUI.CallNotifPopUp(popText, this.NextNewSkill, 0f);
        }
    }
    /// <summary>
    /// Close callback of the skill pop-up; removing the front entry advances the coroutine.
    /// </summary>
    private void NextNewSkill()
    {
        this._GainedSkill.RemoveAt(0);
    }

    /// <summary>
    /// Use item inside character slot. used for restighable
    /// </summary>
    /// <returns></returns>
    private bool UseItemCharacterSlot()
    {
        var charId = PauseUIController.Instance.selectedCharId;
        var invItem = PanelInventoryController.Instance.CurrentItem;
        var targetCharacters = new List<string>();
        if (invItem == null || invItem.ItemType != Item.Type.Consumable)
        {
            return false;
        }
        else
        {
            var currentConsumable = (Consumable)invItem;

            targetCharacters = this.SetTargetUseItem(currentConsumable, charId);

            if (!PartyManager.Instance.Inventory.UseItem(invItem._ID, targetCharacters))
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Single targets only charId. Row, Column, Square and All each expand to every member of
    /// CharacterParty. Any other target type yields an empty list.
    /// </summary>
    private List<string> SetTargetUseItem(Consumable consumableItem, string charId)
    {
        var target = new List<string>();
        switch (consumableItem.Target)
        {
            case TargetType.Single:
                {
                    target.Add(charId);
                    break;
                }
            case TargetType.Row:
            case TargetType.Column:
            case TargetType.Square:
            case TargetType.All:
                {
                    foreach (var c in PartyManager.Instance.CharacterParty)
                    {
                        target.Add(c._ID);
                    }
                    break;
                }
        }

        return target;
    }

    /// <summary>
    /// Yes callback of the discard pop-up; the deletion runs one frame later in WaitToDrop.
    /// </summary>
    private void DropItem()
    {
        this.StartCoroutine(this.WaitToDrop());
    }

    private void CancelDropItem()
    {
        PanelInventoryController.Instance.ActionBlocker.SetActive(false);
    }

    /// <summary>
    /// Reads the button index before deleting, removes _actionAmount of the item, rebuilds the
    /// inventory and command views, and raises InventoryChangedEvent. If the item is gone, the list
    /// is switched off and on, the action panel closes, and focus returns to the list at the old
    /// index.
    /// </summary>
    private IEnumerator WaitToDrop()
    {
        // Waiting one frame moves the deletion out of the frame in which the pop-up button was
        // clicked.
        yield return null;
        var item = PauseUIController.Instance.currInventoryItem;
        var lastIndex = PanelInventoryController.Instance.PanelInventoryList.GetComponent<GenerateInventoryItem>().GetItemButtonIndex(item._ID);
        PartyManager.Instance.Inventory.DeleteItemsByItemID(item._ID, this._actionAmount);
        PanelInventoryController.Instance.UpdateInventory();
        PanelInventoryController.Instance.UpdateAllCharacterCommand();
        PanelInventoryController.Instance.ActionBlocker.SetActive(false);

        EventManager.Instance.TriggerEvent(new InventoryChangedEvent());

        if (!PartyManager.Instance.Inventory.Contains(item))
        {
            PanelInventoryController.Instance.PanelInventoryList.SetActive(false);
            PanelInventoryController.Instance.PanelInventoryList.SetActive(true);

            PanelInventoryController.Instance.PanelActionOption.SetActive(false);
            PanelInventoryController.Instance.ActionBlocker.SetActive(false);
            PanelInventoryController.Instance.InventoryBlocker.SetActive(true);
            PanelInventoryController.Instance.BackToInventoryList(lastIndex);

        }
    }

    /// <summary>
    /// Moves the action panel onto this button and raises InventoryBlocker and MemberBlocker. It
    /// then shows a subset of the panel's buttons by index, sets the panel state, wires vertical
    /// navigation and selects the first active button. It does nothing when there is no current
    /// item or the item is a Key item.
    /// </summary>
    private void OpenActionMenu()
    {
        //do not open
        Item currentItem = PanelInventoryController.Instance.CurrentItem;
        if (currentItem == null || currentItem.ItemType == Item.Type.Key)
        {
            return;
        }

        var panelAction = PanelInventoryController.Instance.PanelActionOption;
        var btnCharacterPreview = this.GetComponent<RectTransform>();
        var panelActionRect = panelAction.GetComponent<RectTransform>();

        var newPosition = btnCharacterPreview.position;

        panelAction.transform.position = newPosition;

        var distancFromButton = (1 - btnCharacterPreview.pivot.x) * (btnCharacterPreview.GetWidth());
        panelAction.SetActive(true);

        PanelInventoryController.Instance.InventoryBlocker.SetActive(true);
        PanelInventoryController.Instance.ActionBlocker.SetActive(false);
        PanelInventoryController.Instance.MemberBlocker.SetActive(true);

        //Disable-Enable button
        var childParcel = panelAction.GetComponentsInChildren<Button>(true);

        if (Action == InventoryAction.OpenActionOption)
        {
            childParcel[2].gameObject.SetActive(false);
            childParcel[3].gameObject.SetActive(false);
            if (currentItem.ItemType == Item.Type.Key)
            {
                childParcel[4].gameObject.SetActive(false);
            }
            else
            {
                childParcel[4].gameObject.SetActive(true);
            }
            if (currentItem.ItemType == Item.Type.Consumable)
            {
                // For a single-target healing item, Use is shown only if the item restores Health
                // and has no ReviveHealth entry. A ReviveHealth entry anywhere forces it hidden;
                // for example, [Health, ReviveHealth] ends with isUse false.
                if (((Consumable)currentItem).ConsumableType == Consumable.ConsumeType.Healing
                    && ((Consumable)currentItem).Target == TargetType.Single)
                {
                    var healConsumable = (ConsumableHealing)currentItem;
                    bool isUse = false;
                    foreach(ConsumableHealing.RestoredAttribute attr in healConsumable.RestoredAttributes)
                    {
                        if(attr._Attribute == Attribute.ReviveHealth)
                        {
                            isUse = false;
                            break;
                        }

                        if(attr._Attribute == Attribute.Health)
                        {
                            isUse = true;
                        }
                    }

                    if (isUse)
                    {
                        childParcel[0].gameObject.SetActive(true);       //Btn Use
                    }
                    else
                    {
                        childParcel[0].gameObject.SetActive(false);       //Btn Use
                    }
                }
                else if (((Consumable)currentItem).ConsumableType == Consumable.ConsumeType.Attributes)
                {
                    childParcel[0].gameObject.SetActive(true);       //Btn Use
                }
                else
                {
                    childParcel[0].gameObject.SetActive(false);       //Btn Use
                }

                // Drop is offered for every consumable except attribute items; non-consumables get
                // neither Use nor Drop.
                if (((Consumable)currentItem).ConsumableType != Consumable.ConsumeType.Attributes)
                {
                    childParcel[1].gameObject.SetActive(true);     //Btn Drop
                }
                else
                {
                    childParcel[1].gameObject.SetActive(false);     //Btn Drop
                }
            }
            else
            {
                childParcel[0].gameObject.SetActive(false);       //Btn Use
                childParcel[1].gameObject.SetActive(false);     //Btn Drop
            }
            
            // This state later sends a UseToCharacter click down the inventory path.
            PanelInventoryController.Instance.ChangeState(PanelInventoryController.InventoryState.OpenActionList);
        }
        else if (Action == InventoryAction.OpenCommandSlotOption)
        {
            // Slot options show only the swap buttons, and the OpenActionCommandSlot state sends
            // UseToCharacter down the command-slot path.
            childParcel[0].gameObject.SetActive(false);       //Btn Use
            childParcel[1].gameObject.SetActive(false);       //Btn Drop

            childParcel[2].gameObject.SetActive(true);        //Btn Swap
            childParcel[3].gameObject.SetActive(true);        //Btn Confirm Swap
            childParcel[4].gameObject.SetActive(false);
            PanelInventoryController.Instance.ChangeState(PanelInventoryController.InventoryState.OpenActionCommandSlot);
        }

        //NAVIGATION
        if (panelAction.GetComponentInChildren<Button>() != null)
        {
            // Without the include-inactive flag, only active buttons are collected, so the
            // navigation links and the first selection skip the hidden ones.
            CalberixUtility.SetButtonsNavigationVertical(panelAction.GetComponentsInChildren<Button>(), false);
            panelAction.GetComponentInChildren<Button>().Select();
        }
    }

    /// <summary>
    /// Re-enables every button in this character's command panel, hides CommandBlocker and selects
    /// the first command button. Without a CharacterPreview it does nothing.
    /// </summary>
    private void GoToCommandItem()
    {
        if (this.GetComponent<CharacterPreview>() != null)
        {
            var panelCommand = this.GetComponent<CharacterPreview>().PanelCommandItem;

            //reset the navigation and interactable of all button children
            ChangeInteractableObject.EnableAllButtonInParent(panelCommand, false);

			if (CommandBlocker != null)
				CommandBlocker.SetActive(false);

            panelCommand.GetComponentInChildren<Button>().Select();
        }
    }

    private void SetActionCharCommand(ActionInventoryButton.InventoryAction action)
    {
        var panelCommand = this.GetComponent<CharacterPreview>().PanelCommandItem;
        var panelCommandButtons = panelCommand.GetComponentsInChildren<ActionInventoryButton>();
    }
}
