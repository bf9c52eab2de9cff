using UnityEngine;

/// <summary>
/// One slot of an EncounterParty: the cell of the enemy grid it occupies.
/// </summary>
[System.Serializable]
public class EncounterFormation
{
    public Vector2 Position;
}
