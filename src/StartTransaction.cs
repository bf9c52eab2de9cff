/*
 * Starts a shop transaction from a button: the click stores its transactionType on
 * TransactionController, rebuilds the shop item list and tries to focus its first button. If no
 * button takes focus, the shop scroll bar is selected instead and the info text says that there is
 * nothing to buy or nothing to sell.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartTransaction : MonoBehaviour
{
	public TransactionController.TransactionType transactionType;

	// Use this for initialization
	void Start()
	{
		GetComponent<Button>().onClick.AddListener(() => {
			OnClickHandler();
		});
	}

	void OnClickHandler()
	{
		// The type is set before the list is rebuilt, since the list is built for the transaction
		// type current at that moment.
		TransactionController.Instance.CurrentTransactionType = transactionType;
		GameObject temp = ShopController.Instance.panelShopItemList;

		if (ShopController.Instance.isFirstLaunch) {
			temp.GetComponent<GenerateShopItemList> ().UpdateListShop ();
		} else {
			temp.GetComponent<GenerateShopItemList> ().UpdateListShop ();
		}

		// A false result is taken to mean the rebuilt list has no button to focus.
		bool Focus = temp.GetComponent<GenerateShopItemList> ().FocusToFirstButton ();

		if(!Focus)
		{
			temp.GetComponent<GenerateShopItemList> ().scrollBarShop.Select ();
            // Only the Buy and Sell types have a message; the text is set only in the no-focus
            // case.
            if (TransactionController.Instance.CurrentTransactionType == TransactionController.TransactionType.Buy)
            {
                temp.GetComponent<GenerateShopItemList>().panelInfoText.text = "Shop don't have any item to sell";
            }
            else if (TransactionController.Instance.CurrentTransactionType == TransactionController.TransactionType.Sell)
            {
				temp.GetComponent<GenerateShopItemList>().panelInfoText.text = "You don't have any item to sell";
			}
		}
	}

	void UpdateShopPanel()
	{
		// Rebuilds the list only and does not move focus.
		GameObject panelShop = ShopController.Instance.panelShopItemList;
		panelShop.GetComponent<GenerateShopItemList> ().UpdateListShop ();
	}
}
