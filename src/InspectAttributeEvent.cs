using Calberix.core;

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
