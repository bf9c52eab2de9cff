/*
 * Rebuilds, on each enable, the scrolling list of items offered for one command slot. LoadItemList
 * destroys the old buttons and creates one per inventory slot at index 2 whose Consumable type is
 * Healing or Magic. It wires each button to the target slot and the shared amount widget, selects
 * the first, and sizes the content so seenButton rows fill the parent. Each button's ScrollUpDown
 * gets the visible row count, the scrollbar and the step count.
 */
using Calberix.core;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the list of healing and magic consumables that can be assigned to a command slot; the
/// buttons are rebuilt on every enable.
/// </summary>
public class GenerateItemList : MonoBehaviour
{
    int totalItemCount;

    /// <summary>
    /// Prefab cloned per entry; it must carry ItemInventoryData, AssignItemToList and ScrollUpDown,
    /// since each is fetched without a null check.
    /// </summary>
    public Button itemListButton;
    [NonSerialized]
    public bool generateAll;
    [SerializeField, HeaderAttribute("-----ItemContainer-----")]
    private GameObject amountSetObject;
    /// <summary>
    /// Rows visible at once. It also divides the parent height in LoadItemList, so it must not be
    /// zero.
    /// </summary>
    public int seenButton;
    private int numberOfStep;
    public Scrollbar scrollBarItemList;

    //step position item btn
    float lastRow = 1f;
    float lastCol = 1f;
    /// <summary>
    /// Row and column counters used only by PutItemListButton; RemoveItemList resets both to 1.
    /// </summary>
    int currentRowIndex = 1;
    int currentColIndex = 1;
    private Button _targetItemButton;
    [SerializeField]
    private Text panelInfoText;
    private static System.Predicate<Button> asd;
    private System.Collections.Generic.List<Button> listItemButtons = new System.Collections.Generic.List<Button>();
    /// <summary>
    /// Forwarded to each AssignItemToList. Set it before the object is enabled, because OnEnable
    /// builds the list.
    /// </summary>
    public Button targetItemButton
    {
        get
        {
            return _targetItemButton;
        }
        set
        {
            _targetItemButton = value;
        }
    }

    void Start()
    {

    }

    void OnEnable()
    {
        LoadItemList();
    }

    void GenerateItemSlot()
    {
        GenerateItemSlotButton();
        // Scroll steps: with 6 buttons and seenButton 4 this is 6 - 3 = 3. With fewer buttons than
        // visible rows it drops to zero or below.
        numberOfStep = listItemButtons.Count - (seenButton - 1);
        foreach (Button btn in listItemButtons)
        {
            // SetParent keeps the world transform, so localScale is reset to 1 afterwards.
            btn.transform.SetParent(transform);
            btn.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            btn.GetComponent<ScrollUpDown>().seenRow = seenButton;
            btn.GetComponent<ScrollUpDown>().scrollBar = scrollBarItemList;
            btn.GetComponent<ScrollUpDown>().numberOfStep = numberOfStep;
        }
    }

    void GenerateItemSlotButton()
    {
        Button newButton;
        foreach (ItemSlot itemSlot in PartyManager.Instance.Inventory.Items[2])
        {
            Item itemMaster = itemSlot.ItemMaster;
            // Entries at index 2 must be Consumable, since each is cast directly before its type
            // is checked.
            Consumable c = (Consumable)itemMaster;
            if(c.ConsumableType == Consumable.ConsumeType.Healing || c.ConsumableType == Consumable.ConsumeType.Magic)
            {
                newButton = Instantiate(itemListButton);
                newButton.name = itemMaster.GetName();
                // ItemSlotData is set right after Instantiate, before AssignItemToList.Start runs
                // and caches the item.
                newButton.GetComponent<ItemInventoryData>().ItemSlotData = itemSlot;
                newButton.GetComponent<AssignItemToList>().targetButton = _targetItemButton;
                newButton.GetComponent<AssignItemToList>().amountSetObject = amountSetObject;
                listItemButtons.Add(newButton);
            }
        }
    }

    /// <summary>
    /// Builds one entry for a single inventory index and fills its icon, name and stack texts
    /// directly. The column index cycles 1 to 3 and the row index advances after the third, so the
    /// seventh qualifying item gets row 3, column 1. currCol becomes 90, 440, 790 across a row;
    /// currRow starts at -65 and drops 105 at the first column of each later row.
    /// </summary>
    void PutItemListButton(int indexItemList)
    {
        float currRow = 0, currCol = 0;
        // The name uses the counters before they advance, so the first entry is ItemListButton11.
        string objName = "ItemListButton" + currentRowIndex + currentColIndex;
        Consumable c = (Consumable)PartyManager.Instance.Inventory.Items[2][indexItemList].ItemMaster;
        if(c.ConsumableType == Consumable.ConsumeType.Healing || c.ConsumableType == Consumable.ConsumeType.Magic)
        {
            if (currentColIndex == 1)
            {
                currCol = 90;
            }
            else
            {
                currCol = lastCol + 350;
            }
            if (currentRowIndex == 1)
            {
                currRow = -65;
            }
            else if (currentRowIndex > 1 && currentColIndex == 1)
            {
                currRow = lastRow - 105;
            }
            else
            {
                currRow = lastRow;
            }
            lastCol = currCol;
            lastRow = currRow;

            if (currentColIndex == 3)
            {
                currentColIndex = 1;
                currentRowIndex += 1;
            }
            else
            {
                currentColIndex += 1;
            }

            Button newButton = Instantiate(itemListButton);
            newButton.transform.SetParent(transform);
            newButton.name = objName;
            newButton.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            // GetComponentsInChildren includes the button's own object, so [1] is the second Image
            // found. t[1] shows the stack, for example x5.
            newButton.GetComponentsInChildren<Image>()[1].sprite = DatabaseImageSprite.Instance.GetSpriteItemConsumableByType(c.ConsumableType);
            Text[] t = newButton.GetComponentsInChildren<Text>();
            t[0].text = PartyManager.Instance.Inventory.Items[2][indexItemList].ItemMaster.GetName();
            t[1].text = "x" + PartyManager.Instance.Inventory.Items[2][indexItemList].Stack;
            newButton.GetComponent<AssignItemToList>().targetButton = _targetItemButton;
            newButton.GetComponent<AssignItemToList>().amountSetObject = amountSetObject;
            newButton.GetComponent<ItemInventoryData>().ItemSlotData = PartyManager.Instance.Inventory.Items[2][indexItemList];
            listItemButtons.Add(newButton);
        }
    }

    void RemoveItemList()
    {
        foreach (Button btn in listItemButtons)
        {
            Destroy(btn.gameObject);
        }
        // Destroy takes effect only at the end of the frame, so these buttons still test true here
        // and are dropped from the list.
        listItemButtons.RemoveAll(obj => obj);
        currentRowIndex = 1;
        currentColIndex = 1;
    }

    public void LoadItemList()
    {
        totalItemCount = PartyManager.Instance.Inventory.Items[2].Count;
        RemoveItemList();
        GenerateItemSlot();
        if (listItemButtons.Count > 0)
            listItemButtons[0].GetComponent<Button>().Select();

        // Content height is parent height per visible row times the button count: a parent of 400
        // with seenButton 4 gives 100 per row, so 6 buttons make 600.
        Rect rct = GetComponent<RectTransform>().rect;
        float heightList = (transform.parent.GetComponent<RectTransform>().rect.height)/seenButton;
        heightList *= listItemButtons.Count;
        rct.height = heightList;
        GetComponent<RectTransform>().sizeDelta = new Vector2(0, rct.height);
    }

    private void OnGUI()
    {
    }
}
