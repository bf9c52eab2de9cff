/*
 * Tags a GameObject with a character ID and, on SetID, names it after that character.
 */
using UnityEngine;
using Calberix.core;

public class IDChar : MonoBehaviour {
    public string Name;
    public string _ID;

    public void SetID(string id)
    {
        _ID = id;
        // The ID must resolve through GetCharacter, as its result is dereferenced directly.
        Name = PartyManager.Instance.GetCharacter(_ID).GetName();
        gameObject.name = Name;
    }
}
