/*
 * Serializable record tying a character ID and an index to an item ID; the default constructor
 * leaves both strings empty and the index zero.
 */
using UnityEngine;

[System.Serializable]
public class CharacterItemModel
{
    public string CharacterId;
    public int Index;
    public string ItemId;

    public CharacterItemModel()
    {
        CharacterId = string.Empty;
        Index = 0;
        ItemId = string.Empty;
    }

    public CharacterItemModel(string characterId, int index, string itemId)
    {
        CharacterId = characterId;
        Index = index;
        ItemId = itemId;
    }


}
