using Calberix.core;

/// <summary>
/// Shows an alchemy blueprint and the item it makes, like InspectEnhanceRecipeEvent.
/// </summary>
public class InspectCombineAlchemistEvent : GameEvent
{
    public Item ResultItem;
    public BluePrint Blueprint;
    public int CreateAmount;
    public bool IsShown;

    public InspectCombineAlchemistEvent(Item resultItem, BluePrint blueprint, int createAmount, bool isShown)
    {
        ResultItem = resultItem;
        Blueprint = blueprint;
        CreateAmount = createAmount;
        IsShown = isShown;
    }
}
