using UnityEngine;

public class MenuInGameEvent : GameEvent
{
    public bool isOpen;

    public MenuInGameEvent(bool isOpen)
    {
        this.isOpen = isOpen;
    }
}

/// <summary>
/// A UI screen opened (true) or closed (false), for the sound that follows it.
/// </summary>
public class SoundUIEvent : GameEvent
{
    public bool isOpen;

    public SoundUIEvent(bool isOpen)
    {
        this.isOpen = isOpen;
    }
}

public class MoneyPopUpEvent : GameEvent
{
    public bool isOpen;

    public MoneyPopUpEvent(bool isOpen)
    {
        this.isOpen = isOpen;
    }
}

/// <summary>
/// A popup opened over the settings screen, which then keeps its tab.
/// </summary>
public class DisplayPopupOnSettingEvent : GameEvent
{
    public bool isOpen;

    public DisplayPopupOnSettingEvent(bool isOpen)
    {
        this.isOpen = isOpen;
    }
}

/// <summary>
/// Opens or closes the item shop of the given shop model.
/// </summary>
public class ShopEvent : GameEvent
{
    public bool isOpen;
    public string ShopModelId;

    public ShopEvent(bool isOpen, string shopModelId)
    {
        this.isOpen = isOpen;
        ShopModelId = shopModelId;
    }
}

public class FastTravelUIEvent : GameEvent
{
    public bool isOpen;

    public FastTravelUIEvent(bool isOpen)
    {
        this.isOpen = isOpen;
    }
}

public class StorageUIEvent : GameEvent
{
    public bool isOpen;

    public StorageUIEvent(bool isOpen)
    {
        this.isOpen = isOpen;
    }
}

public class SkirmishUIEvent : GameEvent
{
    public bool isOpen;

    public SkirmishUIEvent(bool isOpen)
    {
        this.isOpen = isOpen;
    }
}

public class TournamentUIEvent : GameEvent
{
    public bool isOpen;

    public TournamentUIEvent(bool isOpen)
    {
        this.isOpen = isOpen;
    }
}

/// <summary>
/// Turns comparing on: the next inspected entry goes to the second panel.
/// </summary>
public class ComparingEvent : GameEvent
{
    public bool IsCompare;

    public ComparingEvent(bool isCompare)
    {
        IsCompare = isCompare;
    }
}

public class InventoryChangedEvent : GameEvent
{
    public InventoryChangedEvent() { }
}

/// <summary>
/// The amount chosen in the amount popup.
/// </summary>
public class SetAmountEvent : GameEvent
{
    public int Amount;

    public SetAmountEvent(int amount)
    {
        Amount = amount;
    }
}

public class ScrollNextPageEvent : GameEvent
{
    public bool CanScroll;

    public ScrollNextPageEvent(bool canScroll)
    {
        CanScroll = canScroll;
    }
}

public class InspectWantedPosterEvent : GameEvent
{
    public string BackerName;

    public InspectWantedPosterEvent(string backerName)
    {
        BackerName = backerName;
    }
}

/// <summary>
/// The character whose data the pause menu panels show.
/// </summary>
public class ChangeUICharSelectedID : GameEvent
{
    public string Id;

    public ChangeUICharSelectedID(string id)
    {
        Id = id;
    }
}

/// <summary>
/// The character's commands changed.
/// </summary>
public class AssignNewCommandEvent : GameEvent
{
    public string CharID;

    public AssignNewCommandEvent(string charID)
    {
        CharID = charID;
    }
}

/// <summary>
/// Applies the simulated attribute points.
/// </summary>
public class DistributeExpEvent : GameEvent
{
    public DistributeExpEvent() { }
}

/// <summary>
/// Asks the simulation for its levels; answered with SendSimulateAttributeEvent.
/// </summary>
public class RequestSimulateAttributeEvent : GameEvent
{
    public string CharId;

    public RequestSimulateAttributeEvent(string charId)
    {
        CharId = charId;
    }
}

/// <summary>
/// A formation slot now holds the character (or nothing); row -1 is the reserve.
/// </summary>
public class SetFormationPositionEvent : GameEvent
{
    public string IdChar;
    public int Row;
    public int Col;

    public SetFormationPositionEvent(string idChar, int row, int col)
    {
        IdChar = idChar;
        Row = row;
        Col = col;
    }
}

/// <summary>
/// Asks the popup GUI for its popup object of the named type.
/// </summary>
public class RequestObjectPopUp : GameEvent
{
    public string TypePopUp;

    public RequestObjectPopUp(string typePopUp)
    {
        TypePopUp = typePopUp;
    }
}

/// <summary>
/// The popup GUI's answer; it reuses one instance.
/// </summary>
public class RespondObjectPopUp : GameEvent
{
    public GameObject PopUp;

    public RespondObjectPopUp() { }
}
