using System.Collections.Generic;

/// <summary>
/// Shows the items that were found (already in the inventory).
/// </summary>
public class TreasureChestEvent : GameEvent
{
    public List<VectorStringInteger> TreasureItems;

    public TreasureChestEvent(List<VectorStringInteger> treasureItems)
    {
        TreasureItems = treasureItems;
    }
}
