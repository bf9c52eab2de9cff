using UnityEngine;
using UnityEngine.UI;
using Calberix.core;

/// <summary>
/// Makes a blacksmith recipe: after the player confirms, the party pays the price and the
/// materials, and the recipe's member takes the new equipment. Without the money or the
/// materials it only says so.
/// </summary>
public class ExecuteCraftingBlueprintController : MonoBehaviour
{
	private BluePrint _Blueprint;
	private NavigationButtonData _Row;

	public void Execute(BluePrint blueprint, NavigationButtonData row)
	{
		if (PartyManager.Instance.Inventory.Gold < blueprint.Price)
		{
			PopUpUI.CallNotifPopUp(CalberixBackend.Instance.GetLanguageData("L_InsufficientDanaar", true), FocusRow, 0f);
			_Row = row;
			return;
		}
		if (!blueprint.TryCombine())
		{
			PopUpUI.CallNotifPopUp(CalberixBackend.Instance.GetLanguageData("L_InsufficientMaterial", true), FocusRow, 0f);
			_Row = row;
			return;
		}

		_Blueprint = blueprint;
		_Row = row;
		PopUpUI.CallChoicePopUp(CalberixBackend.Instance.GetLanguageData("L_SurePrompt", true), Confirm, FocusRow);
	}

	void Confirm()
	{
		MainCharacter character = PartyManager.Instance.GetCharacter(_Blueprint.CharacterID);
		if (character == null)
		{
			character = PartyManager.Instance.GetReserveCharacter(_Blueprint.CharacterID);
		}
		if (character == null)
		{
			return;
		}

		MerchantShopController.PayAndUseMaterials(_Blueprint, 1);
		character.ChangeEquipment(_Blueprint.ResultItemID);
		WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Receive_Item);
		EventManager.Instance.TriggerEvent(new InventoryChangedEvent());

		MerchantShopController screen = GetComponentInParent<MerchantShopController>();
		if (screen)
		{
			screen.UpdateList();
		}
		FocusRow();
	}

	void FocusRow()
	{
		if (_Row && _Row.gameObject.activeInHierarchy)
		{
			_Row.GetComponent<Button>().Select();
		}
	}
}
