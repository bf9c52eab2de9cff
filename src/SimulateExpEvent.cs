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
