using Calberix.core;

/// <summary>
/// The blacksmith's screen: the party's equipment recipes.
/// </summary>
public class CraftingShopController : MerchantShopController
{
	protected override BluePrint.Type RecipeType
	{
		get { return BluePrint.Type.Crafting; }
	}

	protected override void CloseScreen()
	{
		EventManager.Instance.TriggerEvent(new CraftingShopEvent(false, Merchant));
	}
}
