using UnityEngine;
using Calberix.core;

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
