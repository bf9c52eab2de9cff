/*
 * Serializable integer record, all zero by default; EncounterClassData is hidden from the
 * Inspector.
 */
using UnityEngine;

[System.Serializable]
public class EncounterClassModel
{
    public int ID = 0;
    public int CharacterID = 0;


    public int EncounterClass = 0;

    [HideInInspector]
    public int EncounterClassData = 0;

}
