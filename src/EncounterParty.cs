using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EncounterParty
{
    public enum PartyTypes
    {
        Normal = 0,
        MiniBoss,
        Boss,
        MassiveNormal,
        MassiveMiniBoss,
        MassiveBoss
    }

    /// <summary>
    /// Inclusive upper bounds of the enemy grid: x 0..4 and y 0..2, fifteen cells.
    /// </summary>
    public static readonly Vector2 MaxVector = new Vector2(4, 2);
    /// <summary>
    /// At most eight enemies per encounter, fewer than the fifteen cells.
    /// </summary>
    public static readonly int MaxFormation = 8;

    public string _ID;
    public string Name;
    public PartyTypes partyType;

    /// <summary>
    /// The private field lacks SerializeField, so Unity does not serialize the list;
    /// HideInInspector has no effect here.
    /// </summary>
    [HideInInspector]
    private List<EncounterFormation> _Formations;
    public List<EncounterFormation> Formations
    {
        get
        {
            return this._Formations;
        }
    }
    public EncounterParty()
    {
        _Formations = new List<EncounterFormation>();
    }

    /// <summary>
    /// Adds the formation.
    /// </summary>
    /// <returns>0 if succesfull
    ///          1 if there is not enough room in the formation formationList
    ///          2 if the given vector2 is outside the bounds</returns>
    /// <param name="encounterFormation">Encounter formation.</param>
    public int AddFormation(EncounterFormation encounterFormation)
    {
        // Only upper bounds are checked; negative positions and occupied cells are accepted.
        // Out-of-bounds returns 2 even when the party is full.
        if (encounterFormation.Position.x > MaxVector.x || encounterFormation.Position.y > MaxVector.y)
        {
            return 2;
        }

        if (_Formations.Count == MaxFormation)
        {
            return 1;
        }
        _Formations.Add(encounterFormation);
        return 0;
    }
}
