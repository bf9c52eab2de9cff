using Calberix.core;

/// <summary>
/// The alchemist's screen: the party's alchemy recipes.
/// </summary>
public class AlchemistShopController : MerchantShopController
{
	protected override BluePrint.Type RecipeType
	{
		get { return BluePrint.Type.Alchemy; }
	}

	protected override void CloseScreen()
	{
		EventManager.Instance.TriggerEvent(new AlchemistShopEvent(false, Merchant));
	}
}
