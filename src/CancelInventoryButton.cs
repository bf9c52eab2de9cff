/*
 * Steps the pause menu's inventory UI back one level when cancel is pressed on an inventory action
 * button. The EventSystem calls the ICancelHandler overload, which forwards to the parameterless
 * OnCancel. That method first checks whether the PanelInventoryController is in the command-slot
 * assignment state, and otherwise NewOnCancelHandler picks a controller call from the button's
 * current ActionInventoryButton action. NavigationButtonData is cached in Start and restores the
 * button's earlier navigation when a drop is cancelled. HidePanelAction turns off the action
 * option panel and both blockers, and is shared by the assignment branch and most action branches.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CancelInventoryButton : MonoBehaviour, ICancelHandler{
  /// <summary>
  /// Read from the same GameObject in Start and may be null, which NewOnCancelHandler checks before
  /// calling it.
  /// </summary>
  private NavigationButtonData _NavigationData;

  void Start(){
    this._NavigationData = this.GetComponent<NavigationButtonData>();
  }

  /// <summary>
  /// Called by the EventSystem when the cancel input is pressed while this button is selected; the
  /// event data is not used.
  /// </summary>
  public void OnCancel(BaseEventData eventData){
    this.OnCancel();
  }

  // This is old event by calberix:
  public void OnCancel() {
    // If current inventory state = QuickBar Assigning:
    if(PanelInventoryController.Instance.CurrentState == PanelInventoryController.InventoryState.OpenActionCommandSlot)
    {
      // Back to Character Command Slot:
      PanelInventoryController.Instance.AssignCommandToArrange.GetComponent<Button>().Select();
      // The arrange button is selected before the state switch, so focus is already on the
      // character command slot when ArrangeCharSlot takes effect.
      PanelInventoryController.Instance.ChangeState(PanelInventoryController.InventoryState.ArrangeCharSlot);
      HidePanelAction();
    }else{
      this.NewOnCancelHandler();
    }
  }

  /// <summary>
  /// Closes character selection and calls EnableAllButtonInParent on the inventory list with false,
  /// then restores a selection in the list.
  /// </summary>
  public void NewOnCancelFromSubmit() {
    GameObject PanelInventory = PauseUIController.Instance.PanelInventory;
    Item currItem = PauseUIController.Instance.currInventoryItem;
    PanelInventory.GetComponent<PanelInventoryController>().PanelCharacterSelection.SetActive(false);
    ChangeInteractableObject.EnableAllButtonInParent(PanelInventory.GetComponent<PanelInventoryController>().PanelInventoryList, false);
    // Focus falls back in three steps: the list button whose item ID matches the current inventory
    // item, then the first list button, then the inventory scrollbar, so something is selected
    // even when the item is gone or the list is empty.
    if(!PanelInventory.GetComponentInChildren<GenerateInventory>().FocusToIndexButton(currItem._ID)) {
      if(!PanelInventory.GetComponentInChildren<GenerateInventory>().FocusToFirstButton()) {
        PanelInventory.GetComponent<PanelInventoryController>().PanelInventoryList.GetComponent<GenerateInventory>().scrollBarInventory.Select();
      }
    }
  }

  private void OnCancelHandler() {
    GameObject PanelInventory = PauseUIController.Instance.PanelInventory;
    ActionInventoryButton.InventoryAction currentAction = this.GetComponent<ActionInventoryButton>().Action;
    if (currentAction == ActionInventoryButton.InventoryAction.OpenActionOption ||
      currentAction == ActionInventoryButton.InventoryAction.Use) {
      // Back To Pause Menu
      PauseUIController.Instance.ChangeState(PauseUIController.PauseUIControllerState.MainMenu);
      PauseUIController.Instance.InventoryButton.Select();
    } else if (currentAction == ActionInventoryButton.InventoryAction.Use ||
      currentAction == ActionInventoryButton.InventoryAction.UseToCharacter ||
      currentAction == ActionInventoryButton.InventoryAction.DropAmount) {
        Item currItem = PauseUIController.Instance.currInventoryItem;
        PanelInventory.GetComponent<PanelInventoryController>().PanelCharacterSelection.SetActive(false);
        PanelInventoryController.Instance.ActionBlocker.SetActive(false);
        ChangeInteractableObject.EnableAllButtonInParent(PanelInventory.GetComponent<PanelInventoryController>().PanelInventoryList, false);
        if(!PanelInventory.GetComponent<PanelInventoryController>().PanelInventoryList.GetComponent<GenerateInventory>().FocusToIndexButton(currItem._ID)) {
          PanelInventory.GetComponent<PanelInventoryController>().PanelInventoryList.GetComponent<GenerateInventory>().FocusToFirstButton();
        }
    } else if (currentAction == ActionInventoryButton.InventoryAction.Drop) {
      PanelInventory.GetComponent<PanelInventoryController>().AmountSet.SetActive(false);
      this.GetComponent<ActionInventoryButton>().Action = ActionInventoryButton.InventoryAction.Use;
      PanelInventoryController.Instance.ActionBlocker.SetActive(false);
      Navigation thisNavigation = this.GetComponent<Button>().navigation;
      thisNavigation.mode = Navigation.Mode.Automatic;
      this.GetComponent<Button>().navigation = thisNavigation;
    }
  }

  private void NewOnCancelHandler(){
    ActionInventoryButton.InventoryAction currentAction = this.GetComponent<ActionInventoryButton>().Action;
    if(currentAction != ActionInventoryButton.InventoryAction.Drop) {
      // AmountSet value is replaced by important item value
      // So we need to hide and not set to false
      HidePanelAction();
    }

    // If from use item:
    if(currentAction == ActionInventoryButton.InventoryAction.OpenActionOption){

      // Cancelling from the action option panel leaves the inventory through the controller's
      // GoToMain.
      PanelInventoryController.Instance.GoToMain();

    // if from use weapon, armor, access item:
    }else if(currentAction == ActionInventoryButton.InventoryAction.Use ||
      currentAction == ActionInventoryButton.InventoryAction.Assign ||
      currentAction == ActionInventoryButton.InventoryAction.DropAmount){

      PanelInventoryController.Instance.BackToInventoryList();

    // If from UseToCharacter, AsignToCharacter:
    }else if(currentAction == ActionInventoryButton.InventoryAction.UseToCharacter ||
      currentAction == ActionInventoryButton.InventoryAction.AssignToCharacter){

      // Cancelling while a character is being chosen returns through BackFromSelectChar.
      PanelInventoryController.Instance.BackFromSelectChar();

    // If from drop:
    }else if(currentAction == ActionInventoryButton.InventoryAction.Drop){

      // Panel:
      PanelInventoryController.Instance.ActionBlocker.SetActive(false);
      // A drop is cancelled in two steps. The first cancel closes the pop-ups, restores the
      // previous navigation and switches the action to DropAmount. The next cancel then hides the
      // panel through the DropAmount branch and returns to the item list.
      PopUpUI.CloseAllPopUp();
      // Navigation:
      if(this._NavigationData != null){
        this._NavigationData.ChangeToLastNavigation();
      }
      // Action:
      this.GetComponent<ActionInventoryButton>().Action = ActionInventoryButton.InventoryAction.DropAmount;

    }else if(currentAction == ActionInventoryButton.InventoryAction.ArrangeItemSlot &&
    PauseUIController.Instance.PauseUIState == PauseUIController.PauseUIControllerState.Inventory){

      // ArrangeItemSlot is handled only while the pause UI is in its Inventory state; in any other
      // state no branch runs and only HidePanelAction has taken effect.
      PanelInventoryController.Instance.BackToInventoryList();

    }
  }

  // Hide Panel action, command, etc:
  private void HidePanelAction(){
    // All three objects are plain GameObjects switched off, so they can be shown again later.
    PanelInventoryController.Instance.PanelActionOption.SetActive(false);
    PanelInventoryController.Instance.ActionBlocker.SetActive(false);
    PanelInventoryController.Instance.InventoryBlocker.SetActive(false);
  }
}
