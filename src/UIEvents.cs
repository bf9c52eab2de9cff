using System.Collections.Generic;
using UnityEngine;
using Calberix.core;

/// <summary>
/// The input device changed: keyboard, Xbox or PS4 pad.
/// </summary>
public class ChangeController : GameEvent
{
    public ControllerType CtrlType;

    public ChangeController(ControllerType ctrlType)
    {
        CtrlType = ctrlType;
    }
}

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

public class ScrollNextPageEvent : GameEvent
{
    public bool CanScroll;

    public ScrollNextPageEvent(bool canScroll)
    {
        CanScroll = canScroll;
    }
}

/// <summary>
/// Shows a grimoire (Magic) or a skill in the inspect panels; neither, or IsShown false, hides
/// them.
/// </summary>
public class InspectMagicSkillEvent : GameEvent
{
    public Magic Magic;
    public NormalSkill Skill;
    public bool IsShown;

    public InspectMagicSkillEvent(Magic magic, NormalSkill skill, bool isShown = true)
    {
        Magic = magic;
        Skill = skill;
        IsShown = isShown;
    }
}

/// <summary>
/// The command chosen from a magic or skill entry: its type, its Magic or NormalSkill (null for
/// None) and the entry's object.
/// </summary>
public class ChoosenCommandDataEvent : GameEvent
{
    public CommandTypes CommandType;
    public object Data;
    public GameObject Sender;

    public ChoosenCommandDataEvent(CommandTypes commandType, object data, GameObject sender)
    {
        CommandType = commandType;
        Data = data;
        Sender = sender;
    }
}

public class InspectQuestEvent : GameEvent
{
    public Quest Quest;
    public bool IsShown;

    public InspectQuestEvent(Quest quest, bool isShown)
    {
        Quest = quest;
        IsShown = isShown;
    }
}

/// <summary>
/// Shows what raising the attribute would unlock for the character.
/// </summary>
public class InspectAttributeEvent : GameEvent
{
    public MainCharacter Chara;
    public Calberix.core.Attribute Attrib;

    public InspectAttributeEvent(MainCharacter chara, Calberix.core.Attribute attrib)
    {
        Chara = chara;
        Attrib = attrib;
    }
}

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

/// <summary>
/// The list entries keep one instance and set Skirmish before each trigger.
/// </summary>
public class InspectSkirmishEvent : GameEvent
{
    public SkirmishDataModel Skirmish;

    public InspectSkirmishEvent(SkirmishDataModel skirmish)
    {
        Skirmish = skirmish;
    }
}

public class StartSkirmishEvent : GameEvent
{
    public SkirmishDataModel Skirmish;

    public StartSkirmishEvent(SkirmishDataModel skirmish)
    {
        Skirmish = skirmish;
    }
}

/// <summary>
/// The list entries keep one instance and set Tournament before each trigger.
/// </summary>
public class InspectTournamentEvent : GameEvent
{
    public Tournament Tournament;

    public InspectTournamentEvent(Tournament tournament)
    {
        Tournament = tournament;
    }
}

public class StartTournamentEvent : GameEvent
{
    public Tournament Tournament;

    public StartTournamentEvent(Tournament tournament)
    {
        Tournament = tournament;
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
/// A step of +1 or -1 on an attribute in the attribute point simulation.
/// </summary>
public class SimulateExpEvent : GameEvent
{
    public Calberix.core.Attribute Attrib;
    public int Value;

    public SimulateExpEvent(Calberix.core.Attribute attrib, int value)
    {
        Attrib = attrib;
        Value = value;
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
/// The simulated extra levels per attribute of the character. The dictionary is the simulation's
/// own, so it shows later changes.
/// </summary>
public class SendSimulateAttributeEvent : GameEvent
{
    public MainCharacter Chara;
    public Dictionary<Calberix.core.Attribute, int> SimulateAttrib;

    public SendSimulateAttributeEvent(MainCharacter chara, Dictionary<Calberix.core.Attribute, int> simulateAttrib)
    {
        Chara = chara;
        SimulateAttrib = simulateAttrib;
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
