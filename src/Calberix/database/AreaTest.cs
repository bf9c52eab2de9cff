/*
 * Serializable record for one area: its chapter, name, description, type, the sub-areas it
 * contains, and the battle areas, monster names and war locations tied to it. The constructor
 * gives every list an empty instance and sets the type to City, so readers such as
 * MapDataConverter can enumerate and call ToArray on the lists without null checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Calberix.database
{
    [Serializable]
    public class AreaTest
    {
        public int Chapter;
        public string areaName;
        public string areaDescription;
        public AreaTypes areaType;
        public List<SubAreaTest> subArea;
        public List<BattleAreaData.DungeonArea> battleAreas;
        public List<string> areaMonsters;
        public List<WarLocation.WarLocationName> warLocations;
        public AreaTest()
        {
            Chapter = 0;
            areaName = string.Empty;
            areaDescription = string.Empty;
            areaType = AreaTypes.City;
            subArea = new List<SubAreaTest>();
            battleAreas = new List<BattleAreaData.DungeonArea>();
            areaMonsters = new List<string>();
            warLocations = new List<WarLocation.WarLocationName>();
        }
        public enum AreaTypes
        {
            City,Dungeon, WorldMap
        }
    }
}
