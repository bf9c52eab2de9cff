/*
 * Serializable record for one sub-area: prefab name, display name, fast-travel flag, portal
 * connections, room type, music, two horizontal FOV values, dynamic object names, monster
 * encounters and an optional replacement battle area. MapDataConverter finds these by prefabName
 * from each AreaTest's sub-area list and copies most fields into a runtime SubArea. The
 * constructor gives the lists empty instances and sets defaults; FOVs start at zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Calberix.database
{
    [Serializable]
    public class SubAreaTest
    {
        public string prefabName;
        public string subAreaName;
        public bool isFastTravelDestination;
        public List<ConnectionTest> connections;
        public Types subAreaType;
        public WwiseManager.BGM BGM;
        public List<UniqueBGM> UniqueBGM;
        public float mainHorizontalFOV;
        public float secondaryHorizontalFOV;
        public List<string> dynamicObjectsName;
        public List<DungeonMonster> dungeonMonsters;
        public List<UniqueEncounterParty> uniqueMonsters;
        /// <summary>
        /// MapDataConverter passes this flag to SubArea together with otherBattleArea. New records
        /// default to the flag off and Rahas.
        /// </summary>
        public bool useOtherBattleArea;
        public BattleAreaData.DungeonArea otherBattleArea;

        public SubAreaTest()
        {
            prefabName = string.Empty;
            subAreaName = string.Empty;
            subAreaType = Types.Room;
            connections = new List<ConnectionTest>();
            BGM = WwiseManager.BGM.NONE;
            dynamicObjectsName = new List<string>();
            mainHorizontalFOV = 0;
            secondaryHorizontalFOV = 0;
            isFastTravelDestination = false;
            dungeonMonsters = new List<DungeonMonster>();
            useOtherBattleArea = false;
            otherBattleArea = BattleAreaData.DungeonArea.Rahas;
            UniqueBGM = new List<UniqueBGM>();
            uniqueMonsters = new List<UniqueEncounterParty>();
        }
        public enum Types
        {
            Room, CityMap
        }
    }
}
