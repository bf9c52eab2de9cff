/*
 * Serializable pair of a character ID and a magic ID; both default to -1, one as a string and one
 * as an int.
 */
using UnityEngine;

[System.Serializable]
public class SavedMagic
{
    public int MagicID = -1;
    public string CharacterID = "-1";

    public SavedMagic()
    {
        CharacterID = "-1";
        MagicID = -1;
    }

    public SavedMagic(string charID, int magicID)
    {
        CharacterID = charID;
        MagicID = magicID;
    }

}
