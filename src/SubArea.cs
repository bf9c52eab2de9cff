/*
 * Serializable description of a room or city-map sub-area. It holds the prefab name, portal
 * connections, music, view angles, dynamic object names, encounter lists and an optional battle
 * area override. The prefab name also serves as the language key for the display name. GetBGM
 * chooses music by checking world facts against UniqueBGM ranges, and GetConnectionFrom finds the
 * connection leaving through a given portal.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SubArea
{
    public enum Types
    {
        Room,
        CityMap
    }

    [Serializable]
    public class Connection
    {
        public string portalFrom;
        public string destination;
        public string portalTo;
        public string[] unlockPoint;
        public string[] unlockWorldMapPoint;
        public WwiseManager.WorldFX SFX;
    }

    public string prefabName;
    public Types subAreaType;
    public SubArea.Connection[] connections;
    public WwiseManager.BGM BGM;
    public List<UniqueBGM> UniqueBGM;
    public float mainHorizontalFOV;
    public float secondaryHorizontalFOV;
    public string[] dynamicObjectsName;
    public DungeonMonster[] dungeonMonsters;
    public UniqueEncounterParty[] uniqueMonsters;
    public bool useOtherBattleArea;
    public BattleAreaData.DungeonArea otherBattleArea;

    public string subAreaName
    {
        get
        {
            // Resolved through language data on each read, with prefabName as the key.
            return CalberixBackend.Instance.GetLanguageData(prefabName, true);
        }
    }
    public SubArea(string prefabName, 
        Types subAreaType, 
        Connection[] connections, 
        WwiseManager.BGM BGM, 
        float mainHorizontalFOV, 
        float secondaryHorizontalFOV, 
        string[] dynamicObjectsName, 
        DungeonMonster[] dungeonMonsters, 
        bool useOtherBattleArea, 
        BattleAreaData.DungeonArea otherBattleArea,
        List<UniqueBGM> uniqueBGM,
        UniqueEncounterParty[] uniqueEncounters)
    {
        this.prefabName = prefabName;
        this.subAreaType = subAreaType;
        this.connections = connections;
        this.BGM = BGM;
        this.mainHorizontalFOV = mainHorizontalFOV;
        this.secondaryHorizontalFOV = secondaryHorizontalFOV;
        this.dynamicObjectsName = dynamicObjectsName;
        this.dungeonMonsters = dungeonMonsters;
        this.useOtherBattleArea = useOtherBattleArea;
        this.otherBattleArea = otherBattleArea;
        this.UniqueBGM = uniqueBGM;
        this.uniqueMonsters = uniqueEncounters;
    }

    public WwiseManager.BGM GetBGM()
    {
        // Entries are tried in list order, and the first whose fact value lies between Fa and Fb
        // inclusive wins. For example, Fa 1, Fb 3 and a fact value of 3 selects that entry, while
        // a missing fact skips it. When no entry matches, or the list is empty, the default BGM is
        // returned.
        for( int i = 0; i < UniqueBGM.Count; i++ )
        {
            Fact fact = PartyManager.Instance.WorldInfo.GetFact( UniqueBGM[i].Criterion );
            if( fact != null && UniqueBGM[i].Fa <= fact.Value && fact.Value <= UniqueBGM[i].Fb )
            {
                return UniqueBGM[i].BGM;
            }            
        }
            
        return BGM;
    }

    public Connection GetConnectionFrom(string pPortalFrom)
    {
        // Returns the first connection whose portalFrom matches under
        // CalberixUtility.CompareString, or null.
        for( int i = 0; i < connections.Length; i++ )
        {
            Connection currentConnection = connections[i];

            if( CalberixUtility.CompareString( currentConnection.portalFrom, pPortalFrom ) )
                return currentConnection;
        }

        return null;
    }
}
