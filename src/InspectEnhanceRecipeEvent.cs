using Calberix.core;

/// <summary>
/// Shows an equipment blueprint with the amount to make; a null one or IsShown false hides it.
/// </summary>
public class InspectEnhanceRecipeEvent : GameEvent
{
    public EquipmentDataModel Equip;
    public BluePrint Blueprint;
    public int CreateAmount;
    public bool IsShown;

    public InspectEnhanceRecipeEvent(EquipmentDataModel equip, BluePrint blueprint, int createAmount, bool isShown)
    {
        Equip = equip;
        Blueprint = blueprint;
        CreateAmount = createAmount;
        IsShown = isShown;
    }
}
