/// <summary>
/// Shows an item in the inspect panels; a null item or IsShown false hides them.
/// </summary>
public class InspectItemEvent : GameEvent
{
    public Item Item;
    public bool IsShown;

    public InspectItemEvent(Item item, bool isShown = true)
    {
        Item = item;
        IsShown = isShown;
    }
}

/// <summary>
/// The item chosen in the inventory list.
/// </summary>
public class SelectItemEvent : GameEvent
{
    public Item Item;

    public SelectItemEvent(Item item)
    {
        Item = item;
    }
}

/// <summary>
/// Moves an amount of the item to the other side of the storage.
/// </summary>
public class SendAcrossStorageEvent : GameEvent
{
    public Item Item;
    public int Amount;

    public SendAcrossStorageEvent(Item item, int amount)
    {
        Item = item;
        Amount = amount;
    }
}
