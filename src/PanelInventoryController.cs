/*
 * Drives the pause-menu inventory screen: tab switching, list rebuilding, focus after actions, and
 * moving between the item list and character selection. Instance finds the scene's one controller
 * lazily. Tab shifts go through ShiftTabController, which asks PreShiftTabAction first and then
 * calls ShiftTabInventory to copy the tab's filters into GenerateInventoryItem and rebuild.
 * InventoryState gates input: other screens set the state through ChangeState and return through
 * BackToInventoryList. Event handlers keep AssignedItem and CurrentItem in step with item
 * selection and inspection.
 */
using Calberix.core;
using Calberix.GameSettings;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PanelInventoryController : MonoBehaviour
{
    /// <summary>
    /// Screen modes; only InList lets tabs shift and lets the Menu and Delete keys act.
    /// </summary>
    public enum InventoryState
    {
        InList,
        OpenActionList,
        OpenActionCommandSlot,
        Assign,
        ArrangeCharSlot
    }

    [SerializeField, HeaderAttribute("-----TabInventory-----")]
    private PanelInventoryController.TabInventoryType[] TabInventoryTypes;
    [SerializeField]
    private Image[] TabInventoryImages;
    [SerializeField]
    private Text ItemGeneratedText;

    [SerializeField]
    private Color SelectedColor;
    [SerializeField]
    private Color DeselectedColor;
    /// <summary>
    /// Shown only while there are reserve members; NoReserveDisabledObjectProcess sets them on each
    /// enable.
    /// </summary>
    [SerializeField]
    private List<GameObject> NoReserveDisabledObjects;

    public GameObject PanelInventoryList;
    public GameObject PanelCharacterSelection;
    public GameObject PanelActionOption;
    public GameObject AmountSet;
    public GameObject InventoryBlocker;
    public GameObject ActionBlocker;
    public GameObject MemberBlocker;
    [SerializeField]
    private ShiftTabController ShiftController;
    [SerializeField]
    private TransitionToCharacterButton CharacterTransition;

    /// <summary>
    /// Set from SelectItemEvent; BackToInventoryList refocuses this item's button first.
    /// </summary>
    [NonSerialized]
    public Item AssignedItem;
    /// <summary>
    /// Set from InspectItemEvent, so it follows the inspected item and becomes null whenever
    /// inspection is cleared with a null item.
    /// </summary>
    [NonSerialized]
    public Item CurrentItem;
    [NonSerialized]
    public GameObject ChoosenItemObject;
    [NonSerialized]
    public bool IsSwapping = false;

    private GenerateInventoryItem _GenInvent;
    private int _CurrTabInventory;
    [NonSerialized]
    public AssignCommandMagicItemToChar AssignCommandToArrange;
    private PanelInventoryController.InventoryState _CurrentState;
    private bool _IsShowActiveMembers = true;

    private static PanelInventoryController s_Instance;

    public InventoryState CurrentState
    {
        get { return _CurrentState; }
    }

    /// <summary>
    /// Found with FindObjectOfType on first use and cached; it stays null if no controller is in
    /// the scene.
    /// </summary>
    public static PanelInventoryController Instance
    {
        get{
            if(s_Instance == null){
                s_Instance = FindObjectOfType(typeof(PanelInventoryController)) as PanelInventoryController;
            }
            return s_Instance;
        }
    }


    private void Awake()
    {
        // SelectItemEvent stays registered for the object's whole life and is removed in
        // OnDestroy, so AssignedItem updates even while disabled. The other two listeners run only
        // while enabled.
        EventManager.Instance.AddListener<SelectItemEvent>(SelectItemEventHandler);
        _GenInvent = PanelInventoryList.GetComponent<GenerateInventoryItem>();
        this.ShiftController.RegisterPreShiftFunction(this.PreShiftTabAction);
        this.ShiftController.RegisterShiftingFunction(this.ShiftTabInventory, this.TabInventoryTypes.Length -1);
    }

    private void OnEnable()
    {
        NoReserveDisabledObjectProcess();
        EventManager.Instance.AddListener<AssignNewCommandEvent>(AssignNewCommandHandler);
        EventManager.Instance.AddListener<InspectItemEvent>(InspectItemEventHandler);
        // Opens with the list and actions unblocked and the member area blocked.
        InventoryBlocker.SetActive(false);
        ActionBlocker.SetActive(false);
        MemberBlocker.SetActive(true);
    }

    private void OnDisable()
    {
        if (EventManager.Instance)
        {
            EventManager.Instance.RemoveListener<AssignNewCommandEvent>(AssignNewCommandHandler);
            EventManager.Instance.RemoveListener<InspectItemEvent>(InspectItemEventHandler);
        }
    }

    private void OnDestroy()
    {
        if (EventManager.Instance)
        {
            EventManager.Instance.RemoveListener<SelectItemEvent>(SelectItemEventHandler);
        }
    }

    private void Update()
    {
        // While that global status flag is set, the panel ignores input.
        if (GlobalGameStatus.Instance.StateStatus[6])
            return;
        if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Menu") && _CurrentState == PanelInventoryController.InventoryState.InList)
        {
            // Menu from the list enters slot arrangement. It clears inspection, shows members with
            // command items, moves focus to them, and makes their confirm action ArrangeItemSlot.
            _CurrentState = PanelInventoryController.InventoryState.ArrangeCharSlot;
            EventManager.Instance.TriggerEvent(new InspectItemEvent(null, false));
            PanelCharacterSelection.GetComponent<GenerateCharacterSelection>().ShowCharactersCommandItem();
            GoToSelectChar();
            ChangeShownMembersConfirm(ActionInventoryButton.InventoryAction.ArrangeItemSlot);
        }
        else if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Delete") && _CurrentState == InventoryState.InList)
        {
            // Delete toggles between active and reserve members. With no reserves, ShowCharacter
            // returns early and the flag stays.
            ShowCharacter(!_IsShowActiveMembers);
        }
    }

    private void NoReserveDisabledObjectProcess() {
        if (PauseUIController.Instance.ReserveMembers.Count == 0) {
            for (int i = 0; i < NoReserveDisabledObjects.Count; i++) {
                NoReserveDisabledObjects[i].SetActive(false);
            }
        } else {
            for (int i = 0; i < NoReserveDisabledObjects.Count; i++) {
                NoReserveDisabledObjects[i].SetActive(true);
            }
        }
    }

    private bool PreShiftTabAction()
    {
        // Tabs may shift only while the list itself is active.
        return this._CurrentState == PanelInventoryController.InventoryState.InList;
    }

    public void ShiftTab(int index)
    {
        this.ShiftController.ShiftTabTo(index);
    }

    public void ShiftTabInventory(int index)
    {
        this._GenInvent.ItemTypeGenerated = this.TabInventoryTypes[index].ItemTypeGenerated;
        this._GenInvent.UsabilityTypeGenerated = this.TabInventoryTypes[index].UsabilityType;
        if (ItemGeneratedText)
        {
            this.ItemGeneratedText.text = CalberixBackend.Instance.GetLanguageData(this.TabInventoryTypes[index].ItemGeneratedName, true).ToLower();
        }
        // Selection moves to the panel object, then the null inspection sets CurrentItem to null
        // through InspectItemEventHandler before the list is rebuilt and refocused.
        EventSystem.current.SetSelectedGameObject(gameObject);
        EventManager.Instance.TriggerEvent(new InspectItemEvent(null, false));
        UpdateInventory();
        TryToFocusToFirstButton();
    }

    /// <summary>
    /// Recolors every tab image to DeselectedColor when leaving for the main menu.
    /// </summary>
    private void DisableAllTabInventory()
    {
        for (int i = 0; i < TabInventoryImages.Length; i++)
        {
            TabInventoryImages[i].color = DeselectedColor;
        }
    }

    /// <summary>
    /// Rebuilds the list on every AssignNewCommandEvent, whichever member it names.
    /// </summary>
    void AssignNewCommandHandler(AssignNewCommandEvent e)
    {
        UpdateInventory();
    }

	void InspectItemEventHandler (InspectItemEvent e)
	{
        CurrentItem = e.Item;
	}

	void SelectItemEventHandler (SelectItemEvent e)
	{
        AssignedItem = e.Item;
	}

    /// <summary>
    /// Resets the tab index to 0 and shows the active members.
    /// </summary>
    public void GoToInventory()
    {
        PauseUIController.Instance.ChangeState(PauseUIController.PauseUIControllerState.Inventory);
        _CurrTabInventory = 0;
        ShowCharacter(true);
    }

    public void GoToMain()
    {
        DisableAllTabInventory();
        PauseUIController.Instance.ChangeState(PauseUIController.PauseUIControllerState.MainMenu);   
    }

    public void TryToFocusToFirstButton()
    {
        GenerateInventoryItem genInvent = PanelInventoryList.GetComponent<GenerateInventoryItem>();
        // Falls back to the scrollbar when the list has no button to focus.
        if (!genInvent.FocusToFirstButton()) {
            genInvent.scrollBarInventory.Select();
        }
    }

    void ShowCharacter (bool showActiveMember)
    {
        // With no reserve members, the view keeps whatever it showed.
        if (PauseUIController.Instance.ReserveMembers.Count == 0)
            return;
        _IsShowActiveMembers = showActiveMember;
        if (_IsShowActiveMembers)
        {
            PanelCharacterSelection.GetComponent<GenerateCharacterSelection>().ShowActiveMembers();
        }
        else
        {
            PanelCharacterSelection.GetComponent<GenerateCharacterSelection>().ShowReserveMembers();
        }
    }

    void MakeNewCharacterSelection()
    {

    }

    public void UpdateInventory()
    {
        PanelInventoryList.GetComponent<GenerateInventoryItem>().UpdateInventory();
    }

    public void BackToInventoryList(int lastIndex = 0)
    {
        GenerateInventoryItem genInvent = PanelInventoryList.GetComponent<GenerateInventoryItem>();
        // Focus order: the assigned item's button, then the one at lastIndex, then the first
        // button, then the scrollbar. The state returns to InList whichever one succeeds.
        if(AssignedItem == null || !genInvent.FocusToItemButton(AssignedItem._ID))
        {
            if (!genInvent.FocusToButton(lastIndex))
            {
                if (!genInvent.FocusToFirstButton())
                {
                    genInvent.scrollBarInventory.Select();
                }
            }
        }
        _CurrentState = PanelInventoryController.InventoryState.InList;
        // Raises ComparingEvent(false) and hides CharacterTransition when one is assigned.
        EventManager.Instance.TriggerEvent(new ComparingEvent(false));
        if(CharacterTransition)
            CharacterTransition.Hide();
    }

    public void GoToSelectChar()
    {
        // Hands focus to the member list: action options hidden, inventory and member blockers
        // off, member buttons enabled, and the first member selected.
        PanelActionOption.SetActive(false);
        InventoryBlocker.SetActive(false);
        MemberBlocker.SetActive(false);
        EnableShownMembersBtn();
        PanelCharacterSelection.GetComponent<GenerateCharacterSelection>().GoToFirst();
    }

    public void BackFromSelectChar()
    {
        // Reverses GoToSelectChar: options and the inventory blocker come back, the member area is
        // blocked again, and the first Button under the options panel is selected.
        PanelActionOption.SetActive(true);
        InventoryBlocker.SetActive(true);
        ActionBlocker.SetActive(false);
        MemberBlocker.SetActive(true);
        EventManager.Instance.TriggerEvent(new ComparingEvent(false));
        PanelActionOption.GetComponentInChildren<Button>().Select();
    }

    public void EnableShownMembersBtn()
    {
        PanelCharacterSelection.GetComponent<GenerateCharacterSelection>().EnableShownMembersBtn();
    }

    public void DisableShownMembersBtn()
    {
        PanelCharacterSelection.GetComponent<GenerateCharacterSelection>().DisableShownMembersBtn();
    }

    public GameObject GetShownMembersObjectById(string id) {
        return PanelCharacterSelection.GetComponent<GenerateCharacterSelection>().GetShownMemberObjectById(id);
    }

    public void ChangeShownMembersConfirm(ActionInventoryButton.InventoryAction confirmAction) {
        PanelCharacterSelection.GetComponent<GenerateCharacterSelection>().ChangeConfirmAction(confirmAction);
    }

    public void ChangeState(InventoryState state)
    {
        _CurrentState = state;
    }

    /// <summary>
    /// Each active member raises its own AssignNewCommandEvent. While this panel is enabled, each
    /// one also triggers a full list rebuild through AssignNewCommandHandler, so 4 members mean 4
    /// rebuilds.
    /// </summary>
    public void UpdateAllCharacterCommand()
    {
        for (int i = 0; i < PauseUIController.Instance.ActiveMembers.Count; i++)
        {
            EventManager.Instance.TriggerEvent(new AssignNewCommandEvent(PauseUIController.Instance.ActiveMembers[i]));
        }
    }

    /// <summary>
    /// Serialized per-tab settings copied into GenerateInventoryItem. ItemGeneratedName is a
    /// language key, shown lowercased.
    /// </summary>
    [Serializable]
    public class TabInventoryType
    {
        public string ItemGeneratedName;
        public List<Item.Type> ItemTypeGenerated;
        public Item.UsabilityType UsabilityType;
    }
}
