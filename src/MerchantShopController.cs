using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Calberix.core;
using Calberix.GameSettings;

/// <summary>
/// A crafting merchant's screen (alchemist or blacksmith): lists the party's unlocked recipes of
/// the merchant's kind, one BlueprintData row each. A recipe above the merchant's level cannot be
/// made here. Cancel closes an amount choice, or on the list leaves the screen.
/// </summary>
public abstract class MerchantShopController : AbsObjectListGenerator
{
	public MerchantLevel Merchant;
	public Scrollbar ListScrollbar;

	protected abstract BluePrint.Type RecipeType { get; }

	/// <summary>
	/// Raises the event that closes this screen.
	/// </summary>
	protected abstract void CloseScreen();

	void OnEnable()
	{
		// The screen is first switched on once before any merchant is chosen.
		if (Merchant == null || PartyManager.Instance == null)
		{
			return;
		}

		UpdateList();
		StartCoroutine(FocusFirstRow());
	}

	/// <summary>
	/// Waits a frame, so the screen's other panels are listening when the focused row shows its
	/// recipe.
	/// </summary>
	IEnumerator FocusFirstRow()
	{
		yield return null;
		if (!FocusToFirstButton() && ListScrollbar)
		{
			ListScrollbar.Select();
		}
	}

	void Update()
	{
		if (!GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Cancel"))
		{
			return;
		}

		// Cancel first closes an amount choice; it leaves the screen only while the focus is on
		// the list, not on a pop-up.
		foreach (ExecuteAlchemistBlueprintController executor in GetComponentsInChildren<ExecuteAlchemistBlueprintController>())
		{
			if (executor.IsChoosingAmount)
			{
				executor.CancelCreate();
				return;
			}
		}

		GameObject selected = EventSystem.current ? EventSystem.current.currentSelectedGameObject : null;
		if (selected == null || (ListScrollbar && selected == ListScrollbar.gameObject) || _ListButtons.Exists(x => x && x.gameObject == selected))
		{
			CloseScreen();
		}
	}

	protected override void StartLoopUpdate()
	{
		foreach (BluePrint blueprint in PartyManager.Instance.UnlockedBlueprints)
		{
			UpdateEachButton(blueprint);
		}
	}

	protected override bool CheckConditionPreUpdate(object data)
	{
		return ((BluePrint)data).BluePrintType == RecipeType;
	}

	protected override void SetButtonName(Button button, object data)
	{
		button.name = ((BluePrint)data).ID;
	}

	protected override void AfterDataUpdatedProcess(IObjectData objectData, object data)
	{
		BlueprintData row = objectData as BlueprintData;
		if (row != null)
		{
			row.SetPossibleToCraft(((BluePrint)data).Level <= Merchant.Level);
		}
	}

	/// <summary>
	/// How many times the party can make the recipe now, with the money and the materials held in
	/// inventory and storage together.
	/// </summary>
	public static int GetCraftableAmount(BluePrint blueprint, int limit)
	{
		int amount = limit;
		if (blueprint.Price > 0)
		{
			amount = Mathf.Min(amount, PartyManager.Instance.Inventory.Gold / blueprint.Price);
		}
		foreach (BlueprintRequirement requirement in blueprint.RequiredItems)
		{
			if (requirement.Amount <= 0)
			{
				continue;
			}
			Item item = CalberixBackend.Instance.ItemData[requirement.AllItemID];
			int held = PartyManager.Instance.Inventory.GetStackItem(item) + PartyManager.Instance.Storage.GetStackItem(item);
			amount = Mathf.Min(amount, held / requirement.Amount);
		}
		return amount;
	}

	/// <summary>
	/// Pays the recipe's price and uses its materials, amount times over; materials come from the
	/// inventory first, the rest from storage.
	/// </summary>
	public static void PayAndUseMaterials(BluePrint blueprint, int amount)
	{
		PartyManager.Instance.Inventory.Gold -= blueprint.Price * amount;
		foreach (BlueprintRequirement requirement in blueprint.RequiredItems)
		{
			int needed = requirement.Amount * amount;
			Item item = CalberixBackend.Instance.ItemData[requirement.AllItemID];
			int fromInventory = Mathf.Min(needed, PartyManager.Instance.Inventory.GetStackItem(item));
			if (fromInventory > 0)
			{
				PartyManager.Instance.Inventory.DeleteItemsByItemID(requirement.AllItemID, fromInventory);
			}
			if (needed > fromInventory)
			{
				PartyManager.Instance.Storage.DeleteItemsByItemID(requirement.AllItemID, needed - fromInventory);
			}
		}
	}
}
