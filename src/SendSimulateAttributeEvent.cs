using System.Collections.Generic;
using Calberix.core;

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
