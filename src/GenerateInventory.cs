/*
 * Fills a scrolling inventory grid with one cloned button for each item slot in PartyManager's
 * inventory, going type by type, and sizes the content to fit. LoadInventory is the entry point:
 * it destroys the previous buttons, rebuilds them, sets the RectTransform height from the row
 * count and resets the scrollbar size. Each button's ScrollUpDown gets its row index, the visible
 * row count and the number of scroll steps. The Focus methods later select a button by item ID or
 * the first button.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GenerateInventory : MonoBehaviour {
  //Item List:
  List<Button> listItemButtons = new List<Button>();

  int totalItemCount = 0;
  [System.NonSerialized]
  public bool generateAll = false;

  [SerializeField]
  private Button itemInventoryButton;

  //Shown is how many row & collumn in one panel:
  public int seenRow = 0;
  public int seenCol = 0;

  float lastRow = 1f;
  float lastCol = 1f;

  // Set total index number to scroll height:
  int numberOfStep = 0;

  // Amount Pix for Buton Prefab, for dynamic size:
  public float buttonHeight;

  //Set item details text
  public Text textItemName = null;
  public Text textItemDescription = null;
  public Text textItemEffect = null;
  public Text textItemWeight = null;

  // Scroll bar:
  public Scrollbar scrollBarInventory;

  void Start(){
  }

  // Fill item:
  private void GenerateInventoryItem() {
    //load item at starting row
    for (int i = 0; i < PartyManager.Instance.Inventory.Items.Length; i++) {
      // Slot lists are read in Item.Type index order, so buttons are grouped by item type.
      this.GenerateInventoryItemButton((Item.Type)i);
    }

    // Rows are rounded up, and the rows already visible are subtracted. For example, 11 buttons
    // with seenCol 3 and seenRow 2 give 11 % 3 = 2, so 11 / 3 + 1 = 4 rows, minus 1 gives 3 steps.
    // seenCol must not be zero.
    if (this.listItemButtons.Count % this.seenCol > 0) {
      this.numberOfStep = (this.listItemButtons.Count / this.seenCol + 1) - (this.seenRow - 1);
    } else {
      this.numberOfStep = (this.listItemButtons.Count / this.seenCol) - (this.seenRow - 1);
    }

    foreach (var item in this.listItemButtons) {
      // SetParent without a second argument keeps world position, then the scale is reset to 1.
      item.transform.SetParent(transform);
      item.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

      // Gen Row Item:
      item.GetComponent<ScrollUpDown>().seenRow = this.seenRow;
      item.GetComponent<ScrollUpDown>().scrollBar = this.scrollBarInventory;

      // Gen Number of step up down:
      item.GetComponent<ScrollUpDown>().numberOfStep = this.numberOfStep;

      // Gen scroll fade:
      item.GetComponent<FadingScrollbar>().ScrollbarAnimator = this.scrollBarInventory.GetComponent<Animator>();
    }
  }

  // Generate Item:
  private void GenerateInventoryItemButton(Item.Type itemType) {
    Button itemButtonClone;
    foreach (ItemSlot itemSlot in PartyManager.Instance.Inventory.Items[(int)itemType]) {
      Item currItemMaster = itemSlot.ItemMaster;
      itemButtonClone = Instantiate(itemInventoryButton);

      // SetName:
      itemButtonClone.name = currItemMaster.GetName();
      itemButtonClone.GetComponent<ItemInventoryData>().ItemSlotData = itemSlot;

      this.listItemButtons.Add(itemButtonClone);

      // Collumn:
      itemButtonClone.GetComponent<ScrollUpDown>().Index =
        ((listItemButtons.Count - 1) / seenCol) + 1;
    }
  }

  // Old Put Item Button:
  private void PutItemListButton(int indexItemList, Item.Type itemType) {
    string sourceFileListText = "ItemInventoryButton";
    Button itemInventoryButtonClone = Instantiate(itemInventoryButton);
    itemInventoryButtonClone.transform.SetParent(transform);
    itemInventoryButtonClone.name = sourceFileListText;

    itemInventoryButtonClone.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f);

    Text[] itemInfoText = itemInventoryButtonClone.GetComponentsInChildren<Text>();
    itemInventoryButtonClone.GetComponent<ItemInventoryData>().ItemSlotData
      = PartyManager.Instance.Inventory.Items[(int)itemType][indexItemList];
    itemInventoryButtonClone.GetComponent<ScrollUpDown>().Index = indexItemList + 1;
    itemInventoryButtonClone.GetComponent<ScrollUpDown>().scrollBar = this.scrollBarInventory;
    listItemButtons.Add(itemInventoryButtonClone);
  }

  // Feed height with (Now += Next):
  private void CalculateHeight() {
    // The row count is rounded up the same way. For example, 11 buttons in 3 columns make 4 rows,
    // so the height is 4 × buttonHeight; the width is kept.
    int row = listItemButtons.Count / seenCol;
    if (listItemButtons.Count % seenCol > 0)
      row++;

    float _height = row * buttonHeight;
    GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, _height);
  }

  // Remove all list item button prefab:
  private void RemoveItemList() {
    foreach (Button playerButton in listItemButtons) {
      Destroy(playerButton.gameObject);
    }

    listItemButtons.RemoveAll(obj => obj);
  }

  public void LoadInventory() {
    totalItemCount = 0;
    totalItemCount += PartyManager.Instance.Inventory.Items[(int)Item.Type.Key].Count;

    this.RemoveItemList();
    this.GenerateInventoryItem();
    this.CalculateHeight();

    this.scrollBarInventory.size = 0;
  }

  // This is Prototype calberix List Navigation:
  public bool FocusToIndexButton(string index){
    // Collect first:
    int counter = 0;
    foreach(var item in this.listItemButtons){
      // The first button whose slot's ItemMaster._ID equals the argument is selected; false means
      // no button matched.
      if(item.GetComponent<ItemInventoryData>().ItemSlotData.ItemMaster._ID.Equals(index)){

        item.Select();
        return true;
      }
      counter += 1;
    }
    return false;
  }

  // Focus to first button:
  public bool FocusToFirstButton(){
    // Returns false when the list is empty or its first entry is null, so callers can fall back to
    // another target.
    if(this.listItemButtons.Count > 0 && listItemButtons[0] != null){
      listItemButtons[0].Select();
      scrollBarInventory.value = 1;
      return true;
    }
    return false;
  }
}
