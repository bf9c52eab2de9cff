using System.Collections;
using UnityEngine;

/// <summary>
/// The item shop screen. UIController sets the shop model before showing it; each opening starts
/// on the buy list. Cancel leaves the shop, after asking to clear a cart that still holds items.
/// </summary>
public class ShopController : MonoBehaviour
{
	public GameObject panelShopItemList;

	[System.NonSerialized]
	public string selectedShopModelId = string.Empty;

	/// <summary>
	/// True until the screen has been shown once; the first showing, before any shop is chosen,
	/// only lets the panels set themselves up.
	/// </summary>
	[System.NonSerialized]
	public bool isFirstLaunch = true;

	private static ShopController s_Instance;

	public static ShopController Instance
	{
		get { return s_Instance; }
	}

	void Awake()
	{
		s_Instance = this;
	}

	void OnDestroy()
	{
		if (s_Instance == this)
		{
			s_Instance = null;
		}
	}

	void OnEnable()
	{
		if (isFirstLaunch)
		{
			return;
		}
		StartCoroutine(OpenBuyList());
	}

	void OnDisable()
	{
		isFirstLaunch = false;
	}

	/// <summary>
	/// Waits a frame so the TransactionController of this screen has enabled itself.
	/// </summary>
	IEnumerator OpenBuyList()
	{
		yield return null;
		TransactionController.Instance.ChangeTransactionType(TransactionController.TransactionType.Buy);
	}

	public void OnCancelShopHandler()
	{
		if (TransactionController.Instance != null && !TransactionController.Instance.IsCartEmpty())
		{
			TransactionController.Instance.HaltProcess();
			PopUpUI.CallChoicePopUp(CalberixBackend.Instance.GetLanguageData("L_ClearCartPrompt", true), ClearCartAndClose, TransactionController.Instance.ResumeProcess);
			return;
		}
		CloseShop();
	}

	void ClearCartAndClose()
	{
		TransactionController.Instance.ResetCart();
		CloseShop();
	}

	void CloseShop()
	{
		EventManager.Instance.TriggerEvent(new ShopEvent(false, selectedShopModelId));
	}
}
