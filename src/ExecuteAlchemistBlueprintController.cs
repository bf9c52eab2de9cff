using UnityEngine;
using UnityEngine.UI;
using Calberix.core;

/// <summary>
/// Makes an alchemy recipe in two steps: the first Execute opens the amount choice (up to what the
/// party can pay for) on ButtonOfBlueprintAmount, whose click runs the recipe's row again; the
/// second Execute of the same recipe pays the price and materials that many times and gives the
/// items. CancelCreate closes the choice.
/// </summary>
public class ExecuteAlchemistBlueprintController : MonoBehaviour
{
	public CurrentBlueprintSelected ButtonOfBlueprintAmount;
	public int MaxAmount = 99;

	private BluePrint _Blueprint;
	private NavigationButtonData _Row;
	private int _Amount = 1;
	private bool _IsChoosingAmount;

	public bool IsChoosingAmount
	{
		get { return _IsChoosingAmount; }
	}

	void OnDisable()
	{
		if (_IsChoosingAmount)
		{
			EndChoosing();
		}
	}

	public void Execute(BluePrint blueprint, NavigationButtonData row)
	{
		if (_IsChoosingAmount && blueprint == _Blueprint)
		{
			Create();
			return;
		}

		int max = MerchantShopController.GetCraftableAmount(blueprint, MaxAmount);
		if (max < 1)
		{
			PopUpUI.CallNotifPopUp(CalberixBackend.Instance.GetLanguageData(PartyManager.Instance.Inventory.Gold < blueprint.Price ? "L_InsufficientDanaar" : "L_InsufficientMaterial", true), null, 0f);
			return;
		}

		_Blueprint = blueprint;
		_Row = row;
		_Amount = 1;
		_IsChoosingAmount = true;

		EventManager.Instance.AddListener<SetAmountEvent>(SetAmountHandler);
		if (_Row)
		{
			_Row.ChangeToNone();
		}
		ButtonOfBlueprintAmount.gameObject.SetActive(true);
		PopUpUI.CallSetAmountPopUp(max, ButtonOfBlueprintAmount.gameObject, Vector2.zero);
		ButtonOfBlueprintAmount.GetComponent<Button>().Select();
	}

	public void CancelCreate()
	{
		if (!_IsChoosingAmount)
		{
			return;
		}
		EndChoosing();
		FocusRow();
	}

	void SetAmountHandler(SetAmountEvent e)
	{
		_Amount = e.Amount;
	}

	void Create()
	{
		// The money or materials may have changed while choosing.
		int amount = Mathf.Min(_Amount, MerchantShopController.GetCraftableAmount(_Blueprint, MaxAmount));
		if (amount > 0)
		{
			MerchantShopController.PayAndUseMaterials(_Blueprint, amount);
			PartyManager.Instance.Inventory.AddItems(_Blueprint.ResultItemID, amount);
			WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Receive_Item);
			EventManager.Instance.TriggerEvent(new InventoryChangedEvent());
		}

		EndChoosing();

		MerchantShopController screen = GetComponentInParent<MerchantShopController>();
		if (screen)
		{
			screen.UpdateList();
		}
		FocusRow();
	}

	void EndChoosing()
	{
		_IsChoosingAmount = false;
		if (EventManager.Instance)
		{
			EventManager.Instance.RemoveListener<SetAmountEvent>(SetAmountHandler);
		}
		PopUpUI.CloseAllPopUp(false);
		if (ButtonOfBlueprintAmount)
		{
			ButtonOfBlueprintAmount.gameObject.SetActive(false);
		}
		if (_Row)
		{
			_Row.ChangeToLastNavigation();
		}
	}

	void FocusRow()
	{
		if (_Row && _Row.gameObject.activeInHierarchy)
		{
			_Row.GetComponent<Button>().Select();
		}
	}
}
