using System;

/// <summary>
/// One element of one character in a saved game; Element is the Element value as an int.
/// </summary>
[Serializable]
public class ElementModel
{
    public string CharacterId;
    public int Element;

    public ElementModel(string characterId, int element)
    {
        CharacterId = characterId;
        Element = element;
    }
}
