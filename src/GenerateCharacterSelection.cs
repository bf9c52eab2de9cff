/*
 * Builds and keeps up the party-member buttons shown in the inventory's character selection panel.
 * Each button's GameObject is stored in a dictionary keyed by the ID on its IDChar component. The
 * dictionary is filled from preset objects in Awake and grows by cloning the prefab for any member
 * ID it lacks. OnEnable, when AutoGenerate is set, gives every active and reserve member a button,
 * subscribes their preview events and shows one group; SetUpShownMembers then activates only that
 * group, orders it like the member list and wires navigation. Generate instead reuses child
 * buttons for the PartyManager party and assigns the target action.
 */
using System;
using System.Collections.Generic;
using Calberix.core;
using UnityEngine;
using UnityEngine.UI;

public class GenerateCharacterSelection : MonoBehaviour{
  // Prefab:
  [SerializeField]
  private Button InventoryCharacterSelection;
  /// <summary>
  /// Snapshot of child buttons, refreshed twice inside Generate; other methods work from the
  /// dictionary.
  /// </summary>
  Button[] listButtonCharSel;

  // Members Object:
  [SerializeField]
  private List<GameObject> PresetCharacter;
  /// <summary>
  /// The key must equal the object's IDChar._ID, because the show, event and Generate methods look
  /// buttons up by member ID.
  /// </summary>
  private Dictionary<string, GameObject> _DictObjectChar =
    new Dictionary<string, GameObject>();

  // Text:
  [SerializeField]
  private Text ShownMembersLabel;

  // Auto Generate:
  [SerializeField]
  private bool AutoGenerate = true;
  /// <summary>
  /// None matches no case in OnEnable's switch, so no group is set up and the label keeps its text.
  /// </summary>
  [SerializeField]
  [Header("Will be used as type generator OnEnable")]
  private ShowMemberFormation GenerateShownMembersType;

  // Action:
  private ActionInventoryButton.InventoryAction _TargetAction
    = ActionInventoryButton.InventoryAction.UseToCharacter;

  // Navigation Orientation
  [SerializeField]
  private BaseEnum.Orientation NavigationType;

  // Generator Calculator:
  private List<string> _ActiveMembers = new List<string>();
  private List<string> _ReserveMembers = new List<string>();
  private List<string> _ShownMembers = new List<string>();
  /// <summary>
  /// Holds the shown objects in member-list order. _ShownMembersBtn holds their Button components,
  /// skipping any object that has none.
  /// </summary>
  private List<GameObject> _ShownMembersObj = new List<GameObject>();
  private List<Button> _ShownMembersBtn = new List<Button>();

  public ActionInventoryButton.InventoryAction TargetAction{
    get{
      return this._TargetAction;
    }
    // Use is stored as UseToCharacter, the same mapping Generate applies.
    set{
      if(value == ActionInventoryButton.InventoryAction.Use){
        this._TargetAction = ActionInventoryButton.InventoryAction.UseToCharacter;
        return;
      }
      this._TargetAction = value;
    }
  }

  public enum ShowMemberFormation{
    All,
    ActiveMember,
    ReserveMember,
    None
  }

  public List<Button> ShownMembersBtn{
    get{
      return _ShownMembersBtn;
    }
  }

  // Awake to direct fill to Dictionary:
  private void Awake(){
    this.SetDictPresetChar();
  }

  // Set dictionary character to gameObject:
  private void SetDictPresetChar(){
    // An empty preset list leaves the dictionary as it is.
    if(this.PresetCharacter.Count == 0){
      return;
    }
    foreach(GameObject obj in this.PresetCharacter){
      string ID = obj.GetComponent<IDChar>()._ID;
      // When a preset ID repeats, the later object replaces the earlier entry instead of Add
      // throwing.
      if(_DictObjectChar.ContainsKey(ID)){
        this._DictObjectChar[ID] = obj;
        continue;
      }
      // Name ID not contained, add to dict:
      this._DictObjectChar.Add(ID, obj);
    }
  }

  // OnEnable, Collect character & generate:
  void OnEnable(){

    // Apply Font First:
    if(this.ShownMembersLabel){
      // The font is applied before the AutoGenerate check, so the label gets it even when
      // generation is turned off.
      this.ShownMembersLabel.font = CalberixBackend.Instance.FindFont(this.ShownMembersLabel.font, true);
    }

    if(!this.AutoGenerate){
      return;
    }

    // Buttons are created first, so AddCharactersEvent finds an object for every member; member
    // IDs still missing from the dictionary are skipped there.
    this.GenerateCurrentMembers();
    this.AddCharactersEvent();

    switch(this.GenerateShownMembersType){
      case ShowMemberFormation.ActiveMember:{
        this.ShowActiveMembers();
        break;
      }
      case ShowMemberFormation.ReserveMember:{
        this.ShowReserveMembers();
        break;
      }
      // All shows the active members:
      case ShowMemberFormation.All:{
        this.ShowActiveMembers();
        break;
      }
    }
  }

  // On Disable remove event:
  void OnDisable(){
    this.RemoveCharactersEvent();
  }

  // Change action of each character:
  public void ChangeConfirmAction(ActionInventoryButton.InventoryAction targetAction){
    // Sets the action on every shown member and turns on its command blocker when one is assigned.
    foreach(GameObject target in this._ShownMembersObj){
      ActionInventoryButton buttonAction =
        target.GetComponent<ActionInventoryButton>();
      buttonAction.Action = targetAction;

      // Enable blocker:
      if(buttonAction.CommandBlocker != null){
        buttonAction.CommandBlocker.SetActive(true);
      }
    }
  }

  // Show Character Attributes:
  public void ShowCharactersAttribute(){
    for(int a = 0; a < this._ShownMembersObj.Count; a++){
      this._ShownMembersObj[a].GetComponent<CharacterPreview>().ShowPanelAttributes();
    }
  }

  // Show Character Command/Item:
  public void ShowCharactersCommandItem(){
    for(int a = 0; a < this._ShownMembersObj.Count; a++){
      this._ShownMembersObj[a].GetComponent<CharacterPreview>().ShowPanelCommandItem();
    }
  }

  // Add event
  private void AddCharactersEvent(){
    // Active members are handled first, then reserve members; names with no dictionary entry are
    // skipped.
    List<string> activeMembers = PauseUIController.Instance.ActiveMembers;

    foreach(string name in activeMembers){
      if(_DictObjectChar.ContainsKey(name)){
        this._DictObjectChar[name].GetComponent<CharacterPreview>().AddPreviewEvent();
      }
    }

    activeMembers = PauseUIController.Instance.ReserveMembers;
    foreach(string name in activeMembers){
      if(_DictObjectChar.ContainsKey(name)){
        this._DictObjectChar[name].GetComponent<CharacterPreview>().AddPreviewEvent();
      }
    }
  }

  // Remove event:
  private void RemoveCharactersEvent(){
    List<string> activeMembers = PauseUIController.Instance.ActiveMembers;

    foreach(string name in activeMembers){
      if(_DictObjectChar.ContainsKey(name) &&
      _DictObjectChar[name].GetComponent<CharacterPreview>() != null){
        this._DictObjectChar[name].GetComponent<CharacterPreview>().RemovePreviewEvent();
      }
    }

    activeMembers = PauseUIController.Instance.ReserveMembers;
    foreach(string name in activeMembers){
      if(_DictObjectChar.ContainsKey(name) &&
      _DictObjectChar[name].GetComponent<CharacterPreview>() != null){
        this._DictObjectChar[name].GetComponent<CharacterPreview>().RemovePreviewEvent();
      }
    }
  }

  // Generate all list member:
  public void ShowActiveMembers(){
    List<string> activeMembers = PauseUIController.Instance.ActiveMembers;
    this.SetUpShownMembers(activeMembers);
    if(this.ShownMembersLabel){
      // The label text comes from the language data and is lowercased.
      this.ShownMembersLabel.text = CalberixBackend.Instance.GetLanguageData("L_ActiveMembers", true).ToLower();
    }
  }

  // Generate all list member (reserver):
  public void ShowReserveMembers(){
    List<string> reserveMembers = PauseUIController.Instance.ReserveMembers;
    this.SetUpShownMembers(reserveMembers);
    if(this.ShownMembersLabel){
      this.ShownMembersLabel.text = CalberixBackend.Instance.GetLanguageData("L_ReserveMembers", true).ToLower();
    }
  }

  /// <summary>
  /// Worked example of the reorder: with targets ["B","A"] and the dictionary enumerating A before
  /// B, _ShownMembersObj starts as [A,B]. At index 0, B is found at 1, so the two swap to give
  /// [B,A]. At index 1, A is already in place. The result matches the target order.
  /// </summary>
  private void SetUpShownMembers(List<string> targets){
    // Reset Shown Members
    this._ShownMembersObj.Clear();

    // Validate object, if dictionary has no char:
    if(this._DictObjectChar.Count == 0){
      // Refills from the presets when the dictionary is empty.
      this.SetDictPresetChar();
    }

    // Check exsitingin dictionary:
    foreach(string target in targets){
      // If not existing, then make new:
      if(!this._DictObjectChar.ContainsKey(target)){
        // The new button is added to the dictionary, so the activation loop below includes it.
        this.MakeNewCharacterSelectionButton(target);
      }
    }

    // Run object & active if exisiting:
    // Deactivate not existing:
    foreach(var item in this._DictObjectChar){
      // Objects not in the target list are deactivated, so only the chosen group is visible.
      if(targets.Contains(item.Key)){
        item.Value.SetActive(true);
        this._ShownMembersObj.Add(item.Value);
      }else{
        item.Value.SetActive(false);
      }
    }

    // Arrange Sibling index:
    int loopIndex = 0;
    foreach(string target in targets){
      // The sibling index puts the layout order in line with the member list.
      this._DictObjectChar[target].transform.SetSiblingIndex(loopIndex);

      // Sort shown member to new order:
      int getIndex = this._ShownMembersObj.IndexOf(this._DictObjectChar[target]);
      if(loopIndex != getIndex){
        GameObject temp = this._ShownMembersObj[loopIndex];
        this._ShownMembersObj[loopIndex] = this._ShownMembersObj[getIndex];
        this._ShownMembersObj[getIndex] = temp;
      }

      loopIndex++;
    }

    // Get Button From Shown Members:
    this._ShownMembersBtn = new List<Button>();
    foreach(GameObject target in this._ShownMembersObj){
      if(target.GetComponent<Button>() != null){
        this._ShownMembersBtn.Add(target.GetComponent<Button>());
      }
    }

    // Navigation links are rebuilt for the ordered buttons along NavigationType.
    CalberixUtility.SetButtonsNavigation(this._ShownMembersBtn, NavigationType);
  }

  public void EnableShownMembersBtn(){
    ChangeInteractableObject.EnableAllButtonInList(this._ShownMembersBtn);
  }

  public void DisableShownMembersBtn(){
    ChangeInteractableObject.DisableAllButtonInList(this._ShownMembersBtn);
  }

  /// <summary>
  /// Returns null when no shown member has the ID.
  /// </summary>
  public GameObject GetShownMemberObjectById(string id){
    foreach(GameObject target in this._ShownMembersObj){
      if(target.GetComponent<IDChar>()._ID == id){
        return target;
      }
    }
    return null;
  }

  public void GoToFirst(){
    // Needs at least one shown member; with none, indexing the empty list throws.
    UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(this._ShownMembersObj[0]);
  }

  /// <summary>
  /// Every shown button except theButton becomes non-interactable; theButton's own state is not
  /// changed.
  /// </summary>
  public void DisableButtonBut_this_Button(Button theButton){
    for(int i = 0; i < this._ShownMembersBtn.Count; i++){
      if(this.ShownMembersBtn[i] != theButton){
        this.ShownMembersBtn[i].interactable = false;
      }
    }
  }

  public void EnableAllButton(Button theButton){
    for(int i = 0; i < this._ShownMembersBtn.Count; i++){
      this.ShownMembersBtn[i].interactable = true;
    }
  }

  // Validate existing character:
  private void GenerateCurrentMembers(){
    // Active Members:
    List<string> activeMembers = PauseUIController.Instance.ActiveMembers;
    // Makes sure each active member has a button, then each reserve member.
    this.ValidateObject(activeMembers);

    // Reserve Members:
    activeMembers = PauseUIController.Instance.ReserveMembers;
    this.ValidateObject(activeMembers);
  }

  // Validate object, create if null:
  private void ValidateObject(List<string> targets){
    foreach(string target in targets){
      if(!this._DictObjectChar.ContainsKey(target)){
        this.MakeNewCharacterSelectionButton(target);
      }
    }
  }

  // Create Button
  public void Generate(ActionInventoryButton.InventoryAction targetAction){
    if(targetAction == ActionInventoryButton.InventoryAction.Use){
      this._TargetAction = ActionInventoryButton.InventoryAction.UseToCharacter;
    }else{
      this._TargetAction = targetAction;
    }

    // Activate the child for make sure if you disable this script:
    this.gameObject.SetActive(true);

    int a = 0;
    //Count current button:
    this.listButtonCharSel = GetComponentsInChildren<Button>(true);
    foreach (MainCharacter mainChar in PartyManager.Instance.CharacterParty){

      // If still have button, check compare ID from existing char:
      if(a < this.listButtonCharSel.Length){

        // check compare ID from existing char:
        if(this.listButtonCharSel[a].GetComponent<IDChar>()._ID != mainChar._ID){
          // A retargeted button's old ID is unregistered only while that entry still points to
          // this same object, so a different button registered under that ID keeps its entry. The
          // new ID, name and sprite are then written to the button.
          string oldID = this.listButtonCharSel[a].GetComponent<IDChar>()._ID;
          if(oldID != null && this._DictObjectChar.ContainsKey(oldID) &&
          this._DictObjectChar[oldID] == this.listButtonCharSel[a].gameObject){
            this._DictObjectChar.Remove(oldID);
          }
          this._DictObjectChar[mainChar._ID] = this.listButtonCharSel[a].gameObject;
          this.listButtonCharSel[a].GetComponent<IDChar>()._ID = mainChar._ID;
          this.listButtonCharSel[a].GetComponent<IDChar>().Name = mainChar.GetName();
          this.listButtonCharSel[a].GetComponent<Image>().sprite =
            DatabaseImageSprite.Instance.GetSpriteCharByName(mainChar.GetName());
        }

      // if there is no button, create new:
      }else{
        // When the party has more members than there are child buttons, the extra members get
        // cloned buttons.
        this.MakeNewCharacterSelectionButton(mainChar._ID);
      }
      a++;
    }

    // Collect button & destroy if list name not fit:
    // note: button is prefab + running / play mode
    this.listButtonCharSel = GetComponentsInChildren<Button>();
    // Walks backwards over the active child buttons. Those whose ID is not a key of
    // AvailableCharName are unregistered, if the dictionary entry is this object, and destroyed.
    for (int i = this.listButtonCharSel.Length - 1; i > 0; i--){

      // if char ID name not avalible:
      if(!PauseUIController.Instance.AvailableCharName.ContainsKey(this.listButtonCharSel[i].GetComponent<IDChar>()._ID)){
        string destroyedID = this.listButtonCharSel[i].GetComponent<IDChar>()._ID;
        if(destroyedID != null && this._DictObjectChar.ContainsKey(destroyedID) &&
        this._DictObjectChar[destroyedID] == this.listButtonCharSel[i].gameObject){
          this._DictObjectChar.Remove(destroyedID);
        }
        Destroy(this.listButtonCharSel[i].gameObject);
      }
    }

    //Change action
    //Set all button click Confirm to equip item to Character
    foreach (var button in listButtonCharSel){
      // Every button in the snapshot gets the target action.
      button.GetComponent<ActionInventoryButton>().Action = this._TargetAction;
    }
  }

  // Make New Character Button
  private void MakeNewCharacterSelectionButton(string str){
    // The clone is parented without keeping world position and its scale is reset. It is given an
    // IDChar if the prefab has none, then activated and subscribed to preview events.
    Button objClone = Instantiate(InventoryCharacterSelection);
    if(objClone.GetComponent<IDChar>() == null){
      objClone.gameObject.AddComponent<IDChar>();
    }
    objClone.transform.SetParent(this.gameObject.transform, false);
    objClone.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f);

    objClone.GetComponent<IDChar>().SetID(str);
    objClone.gameObject.SetActive(true);
    objClone.GetComponent<CharacterPreview>().AddPreviewEvent();

    // Dictionary.Add throws on a key that already exists, so ValidateObject and SetUpShownMembers
    // call this only for IDs missing from the dictionary.
    this._DictObjectChar.Add(str, objClone.gameObject);
  }
}
