/*
 * Holds one buff's data as a serializable record. The constructor fills every field with a neutral
 * default, and the static Copy builds a fresh instance from an existing buff.
 */
using System.Collections.Generic;
using Calberix.core;

[System.Serializable]
public class Buff
{


    public int _ID;
    public int _MetaId;
    public string Name;

    public string LanguageId;

    public BuffType Type;

    public BuffEvent EventType;

    public string Description;

    public int Turns;

    public float value;

    public List<AttributeValue> BuffPrimary;
    public List<AttributeValue> BuffSecondary;

    public List<CommandTypes> ActionsBuffEnum;

    public Status StatusBuff;
    public StatusType StatusType;

    public bool Stackable;

    public int BuffInflictID;

    public bool DisableBlockPopup;

    // Method added to avoid the shallow copy issues here
    public static Buff Copy(Buff oldBuff)
    {
        // Starts from the parameterless constructor, then the initializer overwrites the listed
        // fields with oldBuff's values. A null oldBuff throws NullReferenceException as soon as
        // its first field is read.
        return new Buff
        {
            _ID = oldBuff._ID,
            LanguageId = oldBuff.LanguageId,
            _MetaId = oldBuff._MetaId,
            Name = oldBuff.Name,
            Type = oldBuff.Type,
            EventType = oldBuff.EventType,
            Description = oldBuff.Description,
            Turns = oldBuff.Turns,
            value = oldBuff.value,
            BuffPrimary = oldBuff.BuffPrimary,
            BuffSecondary = oldBuff.BuffSecondary,
            ActionsBuffEnum = oldBuff.ActionsBuffEnum,
            StatusBuff = oldBuff.StatusBuff,
            StatusType = oldBuff.StatusType,
            Stackable = oldBuff.Stackable,
            BuffInflictID = oldBuff.BuffInflictID
        };
    }

    public Buff()
    {
        LanguageId = string.Empty;
        _ID = 0;
        _MetaId = 0;
        Name = string.Empty;

        Type = BuffType.BASIC_PRIMARY;

        EventType = BuffEvent.ON_ATTACK;
        Description = string.Empty;
        Turns = 0;
        value = 0;

        // Status.None and StatusType.Buff are the starting status values until a caller sets
        // others.
        StatusBuff = Status.None;

        StatusType = StatusType.Buff;

        Stackable = false;

        BuffInflictID = 0;

        // The lists start empty rather than null, so code can add attribute values or commands to
        // a new buff without a null check.
        BuffPrimary = new List<AttributeValue>();
        BuffSecondary = new List<AttributeValue>();
        ActionsBuffEnum = new List<CommandTypes>();

        DisableBlockPopup = false;
    }
}
