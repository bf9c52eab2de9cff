/*
 * Stores one public Name string on a GameObject for dialogue use.
 */
using UnityEngine;

public class CharacterDialogue : MonoBehaviour
{
    //string name
    public string Name;
}
