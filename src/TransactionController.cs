/*
 * Runs the shop cart for two modes, Buy and Sell, each with its own per-item count dictionary
 * keyed by item id. Adding or removing an item first checks money, stock or key rules. It then
 * updates running totals: buying subtracts the price and adds the weight, and selling does the
 * reverse. Nothing reaches the inventory until ConfirmCheckoutCart sells and then buys the counted
 * items and resets the cart. OnEnable makes the enabled controller the single Instance. A halt
 * flag holds back the focus coroutine and the clear-cart prompt while a popup is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Calberix;
using System;
using Calberix.GameSettings;
using Calberix.core;

public class TransactionController : MonoBehaviour
{
	/// <summary>
	/// The enum order must match the cart indices, Buy as 0 and Sell as 1, because tab indices are
	/// cast straight to this type and carts are indexed by it.
	/// </summary>
	public enum TransactionType
	{
		Buy,
		Sell,
	}

	public TransactionType CurrentTransactionType = TransactionType.Buy;
	public static TransactionController Instance;

    public GenerateShopItemList GeneratingShopItemObj;
	public ShiftTabController ShiftController;

	/// <summary>
	/// Panel info in inventory panel yang menampilkan jumlah uang dan bobot (current/max)
	/// </summary>
	public Text CurrentGoldText;
	public Text CurrentWeightText;
	public Image weightBar;

	/// <summary>
	/// Panel Info biaya dan berat dari cart
	/// </summary>
    public Text TotalPriceText;
    public Text TotalWeightText;
	public string HexNormalColor;
	public string HexPositifColor;
	public string HexNegatifColor;

	public WwiseManager.UIFX AddItemSuccess;
	public WwiseManager.UIFX AddItemFailed;

	/// <summary>
	/// tipe item, type[index 0 : Buy], type[index 1 : Sell],
	/// </summary>
	private Dictionary<string, int>[] _ItemCart;
	/// <summary>
	/// Keeps each cart's keys in a list, so ClearCart(false) can zero the counts by key without
	/// enumerating the dictionary it is writing to.
	/// </summary>
	private List<string>[] CartItemsId;
	public Dictionary<string, int>[] ItemCart {get {return _ItemCart;}}

	/// <summary>
	/// Net gold of the cart, seen from the party: buying a 100 item gives -100, and selling a 40
	/// item after that gives -60.
	/// </summary>
	private int cartGold = 0;
	private int cartWeight = 0;

	private int _CurrTabTransaction = 0;

	public TransactionController ()
	{
		// Built in the constructor so both carts exist before Awake registers the tab count from
		// their length.
		_ItemCart = new Dictionary<string, int>[2];
		CartItemsId = new List<string>[2];
		
		for(int i = 0; i < _ItemCart.Length; i++)
		{
			_ItemCart[i] = new Dictionary<string, int>();
			CartItemsId[i] = new List<string>();
		}
	}

	void Awake()
	{
		// The highest tab index is passed as _ItemCart.Length - 1, which is 1.
		ShiftController.RegisterShiftingFunction (ShiftTabTransaction, _ItemCart.Length - 1);
	}

	void OnEnable()
	{
		// A second enabled controller deactivates the previous one, which runs that one's
		// OnDisable and empties its cart.
		if (Instance && Instance != this) {
			Instance.gameObject.SetActive (false);
		}
		Instance = this;

		// Bug lama, clear cart saat enable
		cartGold = cartWeight = 0;
	}

	void OnDisable()
	{
        ClearCart(true);
    }
	// -------------

	private bool _IsHaltProcess = false;

	void Update()
	{
		// Check for clearing cart popup
		if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown ("Delete"))
		if (!_IsHaltProcess && !IsCartEmpty ()) {
			HaltProcess ();
			PopUpUI.CallChoicePopUp (CalberixBackend.Instance.GetLanguageData ("L_ClearCartPrompt", true), ResetCart, ResumeProcess);
		}
	}


    #region Shift Tab

	void ShiftTabTransaction(int index)
	{
		// List of TransactionControllerType enum in order
		ChangeTransactionType ((TransactionType) index);
	}

	/// <summary>
	/// Wraps around the two tabs: index 1 plus 1 becomes 0, and index 0 minus 1 becomes 1; the ref
	/// index is updated for the caller.
	/// </summary>
	void ShiftTabTransaction(ref int index, int increment)
	{
		int temp = index;
		index += increment;
		if (index > _ItemCart.Length - 1) {
			index = 0;
		} else if (index < 0) {
			index = _ItemCart.Length - 1;
		}

		// List of TransactionControllerType enum in order
		ChangeTransactionType ((TransactionType) index);
	}

	

	#endregion

	public void ChangeTransactionType(TransactionType type)
	{
		CurrentTransactionType = type;
        GeneratingShopItemObj.scrollBarShop.Select();
        GeneratingShopItemObj.UpdateListShop();
        UpdateAmountItem();

		// The coroutine waits at least one frame, and longer while halted, before focusing, so the
		// rebuilt list is in place first.
		StartCoroutine(WaitSelectFirstButton());

		UpdateCartInfo();
	}

	/// <summary>
	/// Registers the given item ids in the cart of the current transaction type and refreshes the info texts.
	/// </summary>
    public void SetItemCart(List<string> itemsID)
    {
		int currentType = (int)CurrentTransactionType;
		int itemIndex = 0;
		foreach (string id in itemsID) {
			// Ids already present keep their counts; new ids enter with 0, which the add and
			// delete methods need because they index the dictionary directly.
			if (!_ItemCart[currentType].ContainsKey (id)) {
				_ItemCart [currentType].Add (id, 0);
				CartItemsId [currentType].Add (id);
			}

			itemIndex++;
		}

		CurrentGoldText.text = PartyManager.Instance.Inventory.Gold + " d";
		CurrentWeightText.text = PartyManager.Instance.Inventory.CurrentWeight + "/"+PartyManager.Instance.Inventory.MaxWeight;
		CalculateInventoryWeight ();

		// These show plain numbers; UpdateCartInfo later replaces them with coloured text.
		TotalPriceText.text = cartGold.ToString () + " d";
		TotalWeightText.text = cartWeight.ToString ();
    }

    // --------------------
    // CONTROL FUNCTIONS
    // --------------------- 
    private void CalculateInventoryWeight()
	{
		int currentW = PartyManager.Instance.Inventory.CurrentWeight;
		int maxW = PartyManager.Instance.Inventory.MaxWeight;
	}

	public void UpdateCartInfo()
	{
		// Builds rich-text colour tags: gold above 0 uses the positive colour, while weight above
		// 0 uses the negative colour, as more weight counts against the party; cartGold -100 gives
		// the negative colour around "-100 d".
		string goldResult = "<color=#", weightResult = "<color=#";

		// Calculate color for gold amount
		if (cartGold > 0)
			goldResult += HexPositifColor;
		else if (cartGold < 0)
			goldResult += HexNegatifColor;
		else
			goldResult += HexNormalColor;
		goldResult += ">" + cartGold + " d</color>";

		// Calculate color for weight amount
		if (cartWeight > 0)
			weightResult += HexNegatifColor;
		else if (cartWeight < 0)
			weightResult += HexPositifColor;
		else
			weightResult += HexNormalColor;
		weightResult += ">" + cartWeight + "</color>";

		TotalPriceText.text = goldResult;
		TotalWeightText.text = weightResult;
	}

	// Clear the cart
	// [param isClearList] : true [clear both key and value in dictionary], false [clear only the value, the key stay]
	private void ClearCart(bool isClearList = true)
    {
		// true drops every key, while false keeps keys and sets each count to 0, so the buttons
		// still find their ids afterwards.
		if (isClearList) {
			for (int i = 0; i < _ItemCart.Length; i++) {
				_ItemCart [i].Clear ();
				CartItemsId [i].Clear ();
			}
		} else {
			for (int i = 0; i < _ItemCart.Length; i++) {
				for (int j = 0; j < CartItemsId [i].Count; j++) {
					_ItemCart [i] [CartItemsId[i][j]] = 0;
				}
			}
		}
    }

	public void ResetCart()
    {
        // Totals are zeroed and the halt is lifted before the counts are cleared and the list is
        // rebuilt, so the refreshed buttons read an empty cart.
        cartGold = cartWeight = 0;
        ResumeProcess();
		ClearCart(false);
        GeneratingShopItemObj.UpdateListShop();
        GeneratingShopItemObj.ResetAmountItem();

		UpdateCartInfo();
	}

	public void HaltProcess()
	{
		_IsHaltProcess = true;
	}

	public void ResumeProcess()
	{
		_IsHaltProcess = false;
	}

    private void UpdateAmountItem()
    {
        List<Button> temp = GeneratingShopItemObj.ShopItemButtons;

        for (int i = 0; i < temp.Count; i++)
        {
            temp[i].GetComponent<AddToCartShop>().UpdateAmountText();
        }
    }
    // --------------------- 

    #region Buy and Sell
	public void AddItemToCart(string id)
	{
		if (CurrentTransactionType == TransactionType.Buy) {
			AddItemToBuyCart(id);
        }						
		else if (CurrentTransactionType == TransactionType.Sell)
            AddItemToSellCart(id);

	}

	public void DeleteItemFromCart (string id)
	{
		if (CurrentTransactionType == TransactionType.Buy)
			DeleteItemFromBuyCart(id);
		else if (CurrentTransactionType == TransactionType.Sell)
			DeleteItemFromSellCart(id);
	}

	public bool IsCartEmpty()
	{
		// Checks both carts, since Sell + 1 is 2.
		for (int i = 0; i < (int)TransactionType.Sell + 1; i++)
		foreach (var item in _ItemCart[i]) {
			if (item.Value > 0)
				return false;
		}
		return true;
	}

	/// <summary>
	/// Check if there is enough money or the item weight is less than inventory storage
	/// </summary>
	/// <param name="itemId">Item identifier</param>
	public bool CheckCanAddItem(string itemId)
	{
		if (CurrentTransactionType == TransactionType.Buy)
			return CheckCanBuy (itemId);
		else if (CurrentTransactionType == TransactionType.Sell)
			return CheckCanSell (itemId);
		// Reached only by a type that is neither Buy nor Sell.
		return true;
	}

    #region Buy
	bool CheckCanBuy(string itemID)
	{
		int goldNow = PartyManager.Instance.Inventory.Gold;
		int weightNow = PartyManager.Instance.Inventory.CurrentWeight;
		
		int amountInv;
		Item item = CalberixBackend.Instance.ItemData [itemID];
		
		// A key item can be bought once only: it is refused if the inventory already holds it or
		// the buy cart counts it.
		if (item.ItemType == Item.Type.Key) {
            if (PartyManager.Instance.Inventory.Contains(item) || (_ItemCart [0].ContainsKey (itemID) && _ItemCart [0] [itemID] > 0))
				return false;
		}

        amountInv = (PartyManager.Instance.Inventory.Contains(item) ? PartyManager.Instance.Inventory.GetItem(itemID, item.ItemType).Stack : 0)
                    + (_ItemCart[0].ContainsKey(itemID) ? _ItemCart[0][itemID] : 0)
                    - (_ItemCart[1].ContainsKey(itemID) ? _ItemCart[1][itemID] : 0);

		// Affordability counts the cart's net gold: with 500 gold and cartGold -450, a price of 60
		// fails because 60 > 50, while pending sales raise the limit.
		if (item.BuyPrice <= goldNow + cartGold)
			return true;
		return false;
	}

    public void AddItemToBuyCart(string id)
    {
        if (CheckCanBuy(id))
        {
            Item item = CalberixBackend.Instance.ItemData[id];
			cartGold -= item.BuyPrice;
            cartWeight += item.Weight;
            // The id must already be in the buy cart through SetItemCart, or the increment throws
            // KeyNotFoundException.
            _ItemCart[0][id]++;

			WwiseManager.Instance.PlaySFX (AddItemSuccess);

			UpdateCartInfo ();
        }
        else
			WwiseManager.Instance.PlaySFX (AddItemFailed);
	}
	
    public void DeleteItemFromBuyCart(string id)
    {
        Item item = CalberixBackend.Instance.ItemData[id];

		// Also needs the id as a key; a count of 0 only plays the failure sound.
		if (_ItemCart[0][id] > 0)
        {
            _ItemCart[0][id]--;
				cartGold += item.BuyPrice;
				cartWeight -= item.Weight;

			WwiseManager.Instance.PlaySFX (AddItemSuccess);

			UpdateCartInfo ();
        }
        else
			WwiseManager.Instance.PlaySFX (AddItemFailed);
	}
	#endregion

    #region Sell

	bool CheckCanSell (string itemID)
	{
		int goldNow = PartyManager.Instance.Inventory.Gold;
		int weightNow = PartyManager.Instance.Inventory.CurrentWeight;

		Item item = CalberixBackend.Instance.ItemData [itemID];

        int amountInv = 0;

        bool foundItem = false;
        // Takes the stack of the first slot with the id and stops scanning the remaining types
        // once it is found.
        for (int i = 0; i < PartyManager.Instance.Inventory.Items.Length && !foundItem; i++)
        {
            foreach (ItemSlot itemSlot in PartyManager.Instance.Inventory.Items[i])
            {
                if (itemSlot.ItemMaster._ID == itemID)
                {
                    amountInv = itemSlot.Stack;
                    foundItem = true;
                    break;
                }
            }
        }

		// Selling is allowed while the stack exceeds what is already in the sell cart: a stack of
		// 3 with 2 in the cart passes, but 3 in the cart fails; the id must be a key here.
		if (amountInv - _ItemCart [1] [itemID] > 0)
			return true;
		return false;
	}
	
    public void AddItemToSellCart(string id)
    {
        if (CheckCanSell(id))
        {
            Item item = CalberixBackend.Instance.ItemData[id];
			cartGold += item.SellPrice;
            cartWeight -= item.Weight;
            _ItemCart[1][id]++;

			WwiseManager.Instance.PlaySFX (AddItemSuccess);

			UpdateCartInfo ();
        }
        else
			WwiseManager.Instance.PlaySFX (AddItemFailed);
	}
	
    public void DeleteItemFromSellCart(string id)
    {
        Item item = CalberixBackend.Instance.ItemData[id];

		// Taking a sale back is refused if it would drive gold below zero: with 10 gold and
		// cartGold -5, removing a 25 sale gives -20 and fails.
		if (_ItemCart[1][id] > 0 && PartyManager.Instance.Inventory.Gold + cartGold - item.SellPrice >= 0)
        {
            _ItemCart[1][id]--;
				cartGold -= item.SellPrice;
				cartWeight += item.Weight;

			WwiseManager.Instance.PlaySFX (AddItemSuccess);

			UpdateCartInfo ();
        }
        else
			WwiseManager.Instance.PlaySFX (AddItemFailed);
	}
	#endregion

	public int GetItemAmountInCart(string itemId){
		// Throws if the id is not a key in the current mode's cart.
		return _ItemCart [(int)CurrentTransactionType] [itemId];
	}

	#endregion

	string _CallingID;
	int _CallingItemIndex = 0;

	public void CheckOutCart(string callingID)
	{
		_CallingID = callingID;
		// The caller's id and list index are kept so focus can return to that item, or its
		// position, after the popup.
		_CallingItemIndex = GeneratingShopItemObj.GetItemIndex (_CallingID);
			
		// With an empty cart no popup opens and no focus coroutine starts.
		if (!IsCartEmpty ()) {
			PopUpUI.CallChoicePopUp (CalberixBackend.Instance.GetLanguageData ("L_CheckOutCartPrompt", true), ConfirmCheckoutCart, CancelCheckoutCart);
		}
	}

	public void ConfirmCheckoutCart()
	{
		// The sell cart goes through before the buy cart, and entries whose count is 0 are passed
		// on as well.
		foreach (KeyValuePair<string, int> items in _ItemCart[(int)TransactionType.Sell])
        {
                PartyManager.Instance.Inventory.SellItemsByItemID(items.Key, items.Value);
        }

        foreach (KeyValuePair<string, int> items in _ItemCart [(int)TransactionType.Buy]) {
			PartyManager.Instance.Inventory.BuyItemsByItemID (items.Key, items.Value);
		}

        WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Buy);
        // Resetting zeros counts and totals and rebuilds the list, which is why focus is restored
        // over the following frames.
        ResetCart();

		StartCoroutine (WaitToCheckFocusButton ());
	}

	public void CancelCheckoutCart()
	{
		StartCoroutine (WaitToCheckFocusButton ());
	}

	IEnumerator WaitToCheckFocusButton()
	{
		// For five frames, it tries the calling item by id, then the saved index, then the first
		// button, in that order; this repeats on each frame even after a success.
		int additionalFrame = 0;
		while (additionalFrame < 5) {
			if(!string.IsNullOrEmpty(_CallingID) && (!GeneratingShopItemObj.FocusToItemButton(_CallingID) && !GeneratingShopItemObj.FocusToButton(_CallingItemIndex))) {
				TryToFocusFirstButton();
			}

			yield return null;
			additionalFrame++;
		}
	}

	private void FocusToActionButton()
	{
		// Same fallback chain as the coroutine, but run once and without waiting.
		if(!string.IsNullOrEmpty(_CallingID) && (!GeneratingShopItemObj.FocusToItemButton(_CallingID) && !GeneratingShopItemObj.FocusToButton(_CallingItemIndex))) {
			TryToFocusFirstButton();
		}
	}

	IEnumerator WaitSelectFirstButton()
	{
		yield return null;

		// Wait while the process is halted
		while (_IsHaltProcess)
			yield return null;

		TryToFocusFirstButton();
	}

	public void TryToFocusFirstButton()
	{
        bool Focus = GeneratingShopItemObj.FocusToFirstButton();
        // With no button to focus, the scroll bar is selected so the controller still has a
        // target.
        if (!Focus)
        {
            GeneratingShopItemObj.scrollBarShop.Select();
        }
    }
}
