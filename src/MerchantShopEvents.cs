/// <summary>
/// Opens or closes the blacksmith. An NPC that only knows its level gets a merchant of that level.
/// </summary>
public class CraftingShopEvent : GameEvent
{
    public bool isOpen;
    public MerchantLevel Merchant;

    public CraftingShopEvent(bool isOpen, MerchantLevel merchant)
    {
        this.isOpen = isOpen;
        Merchant = merchant;
    }

    public CraftingShopEvent(bool isOpen, int level)
        : this(isOpen, new MerchantLevel { Level = level })
    {
    }
}

/// <summary>
/// Opens or closes the alchemist, like CraftingShopEvent.
/// </summary>
public class AlchemistShopEvent : GameEvent
{
    public bool isOpen;
    public MerchantLevel Merchant;

    public AlchemistShopEvent(bool isOpen, MerchantLevel merchant)
    {
        this.isOpen = isOpen;
        Merchant = merchant;
    }

    public AlchemistShopEvent(bool isOpen, int level)
        : this(isOpen, new MerchantLevel { Level = level })
    {
    }
}
