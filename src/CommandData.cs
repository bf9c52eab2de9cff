using System;

/// <summary>
/// One slot of a character's command panels: where it sits (panel and slot, CommandPos values),
/// what it does (a CommandTypes value) and with what (CommandValue: a magic, skill or item id).
/// Saved with the game.
/// </summary>
[Serializable]
public class CommandData
{
    public int Index;
    public string CharacterID;
    public int PanelPos;
    public int SlotPos;
    public int CommandType;
    public int CommandValue;
    public string CommandName;
    public string Description;
    public bool Active;
    public bool Important;

    public CommandData()
    {
        CharacterID = string.Empty;
        CommandType = (int)CommandTypes.None;
        CommandName = string.Empty;
        Description = string.Empty;
        Active = true;
        Important = false;
    }

    public CommandData(int index, string characterID, CommandPos panelPos, CommandPos slotPos) : this()
    {
        Index = index;
        CharacterID = characterID;
        PanelPos = (int)panelPos;
        SlotPos = (int)slotPos;
    }

    public static CommandData Copy(CommandData source)
    {
        CommandData copy = new CommandData();
        copy.Index = source.Index;
        copy.CharacterID = source.CharacterID;
        copy.PanelPos = source.PanelPos;
        copy.SlotPos = source.SlotPos;
        copy.CommandType = source.CommandType;
        copy.CommandValue = source.CommandValue;
        copy.CommandName = source.CommandName;
        copy.Description = source.Description;
        copy.Active = source.Active;
        copy.Important = source.Important;
        return copy;
    }

    public void SetCommandActive(bool active)
    {
        Active = active;
    }

    public void SetCommandImportant(bool important)
    {
        Important = important;
    }
}
