/*
 * Serializable record of a game area with its type, sub-areas, battle areas, monster IDs and war
 * locations. The name and description are stored as keys and turned into display text through
 * CalberixBackend language data on every read. AreaId returns the raw name key. GetSubAreasByName
 * finds a sub-area by its prefab name.
 */
using UnityEngine;
using System;

[Serializable]
public class Area
{
    public enum AreaTypes
    {
        City,
        Dungeon,
        WorldMap
    }

    private string _areaName;
    public string areaName
    { 
        get
        {
            // The stored key is resolved on each read, so the text follows the current language;
            // the unresolved key is available through AreaId.
            return CalberixBackend.Instance.GetLanguageData( _areaName, true );
        }
        set
        {
            _areaName = value;
        }
    }

    private string _areaDescription;
    public string areaDescription
    { 
        get
        {
            // A null or empty description returns string.Empty without a language lookup.
            if( !string.IsNullOrEmpty( _areaDescription ) && _areaDescription != string.Empty )
                return CalberixBackend.Instance.GetLanguageData( _areaDescription, true );
            else
                return string.Empty;
        }
        set
        {
            _areaDescription = value;
        }
    }

    public string AreaId
    {
        get
        {
            // Returns the stored key rather than the translated text, so it stays the same across
            // languages and can serve as an identifier.
            return _areaName;
        }
    }
    public AreaTypes areaType;

    public SubArea[] subArea;
    public BattleAreaData.DungeonArea[] battleAreas;
    public string[] areaMonsters;
    public WarLocation.WarLocationName[] warLocations;

    public Area(string areaName, string areaDescription, AreaTypes areaType, SubArea[] subArea, BattleAreaData.DungeonArea[] battleAreas, string[] areaMonsters, WarLocation.WarLocationName[] warlocations)
    {
        this._areaName = areaName;
        this._areaDescription = areaDescription;
        this.areaType = areaType;
        this.subArea = subArea;
        this.battleAreas = battleAreas;
        this.areaMonsters = areaMonsters;
        this.warLocations = warlocations;
    }

    /// <summary>
    /// Gets the subarea in area by name.
    /// </summary>
    /// <returns>The subareas by name.</returns>
    /// <param name="pSubAreaName">P sub area name.</param>
    public SubArea GetSubAreasByName(string pSubAreaName)
    {
        // Linear scan that returns the first sub-area whose prefabName matches under
        // CalberixUtility.CompareString, or null when none does; subArea must be non-null.
        for (int i = 0; i < subArea.Length; i++)
        {
            SubArea currentSubArea = subArea[i];

            if (CalberixUtility.CompareString(currentSubArea.prefabName, pSubAreaName))
                return currentSubArea;
        }
        return null;
    }
}
