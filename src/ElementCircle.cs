using System;

/// <summary>
/// One row of the element circle: the element a character has, and the ones it beats and loses to.
/// </summary>
[Serializable]
public class ElementCircle
{
    public Element CurrentElement;
    public Element StrongerTo;
    public Element WeakerTo;

    public ElementCircle()
    {
        CurrentElement = Element.Fire;
        StrongerTo = Element.Fire;
        WeakerTo = Element.Fire;
    }
}
