/*
 * Builds runtime Area objects from the three editor databases. GetData clears the output and runs
 * GetMapData. For each area, GetMapData looks up each listed sub-area by prefabName, gathers that
 * sub-area's connections by ConnectionName, and constructs SubArea and Area instances from the
 * copied values. It also records, per area name, the first fast-travel sub-area found.
 * GetFastTravelData returns null until GetData has run. Descriptions go through
 * CalberixBackend.Instance, so that instance must exist first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Calberix.database;

public class MapDataConverter : MonoBehaviour
{
    [SerializeField] private MapAreaDatabase areaData;
    [SerializeField] private MapSubAreaData subAreaData;
    [SerializeField] private MapConnectionData connectionData;
    private List<Area> ReadyAreaData = new List<Area>();
    private Dictionary<string, string> FastTravelData;
    public Dictionary<string, string> GetFastTravelData()
    {
        return FastTravelData;
    }
    private void GetMapData()
    {
        // These two lists are reused, cleared for each area or sub-area, and copied with ToArray
        // before the next Clear, so every Area and SubArea gets its own array.
        List<SubArea> subAreaRedy = new List<SubArea>();
        List<SubArea.Connection> connectionSubRedy = new List<SubArea.Connection>();
        FastTravelData = new Dictionary<string, string>();
        for (int i = 0; i < areaData.Count; i++)
        {
            subAreaRedy.Clear();
            foreach (var subArea in areaData.Get(i).subArea)
            {
                for (int j = 0; j < subAreaData.Count; j++)
                {
                    // A listed name that matches several database entries produces one SubArea per
                    // match, and an unmatched name produces none.
                    if (subArea.prefabName.Equals(subAreaData.Get(j).prefabName))
                    {
                        connectionSubRedy.Clear();
                        // Only the first flagged sub-area per area name is stored; if an area
                        // lists two fast-travel sub-areas, the earlier one in its list wins.
                        if (subAreaData.Get(j).isFastTravelDestination && !FastTravelData.ContainsKey(areaData.Get(i).areaName))
                        {
                            FastTravelData.Add(areaData.Get(i).areaName, subAreaData.Get(j).prefabName);
                        }
                        foreach (var connection in subAreaData.Get(j).connections)
                        {
                            for (int k = 0; k < connectionData.Count; k++)
                            {
                                // Connections with an empty portalTo are skipped, and every record
                                // sharing the name is added, not just the first.
                                if (connectionData.Get(k).ConnectionName.Equals(connection.ConnectionName) && !connectionData.Get(k).portalTo.Equals(string.Empty))
                                {
                                    SubArea.Connection connectionSub = new SubArea.Connection();
                                    connectionSub.portalFrom = connectionData.Get(k).portalFrom;
                                    connectionSub.portalTo = connectionData.Get(k).portalTo;
                                    connectionSub.destination = connectionData.Get(k).destination;
                                    connectionSub.unlockPoint = connectionData.Get(k).unlockPoint.ToArray();
                                    connectionSub.unlockWorldMapPoint = connectionData.Get(k).unlockWorldMapPoint.ToArray();
                                    connectionSub.SFX = connectionData.Get(k).SFX;
                                    connectionSubRedy.Add(connectionSub);
                                }
                            }
                        }
                        // The enum cast converts by numeric value, so SubArea.Types and
                        // SubAreaTest.Types must list their members in the same order;
                        // Area.AreaTypes at the Area cast below follows the same rule.
                        SubArea subAreaNew = new SubArea(
                            subAreaData.Get(j).prefabName,
                            (SubArea.Types)subAreaData.Get(j).subAreaType,
                                 connectionSubRedy.ToArray(),
                                 subAreaData.Get(j).BGM,
                                 subAreaData.Get(j).mainHorizontalFOV,
                                 subAreaData.Get(j).secondaryHorizontalFOV,
                                 subAreaData.Get(j).dynamicObjectsName.ToArray(),
                                 subAreaData.Get(j).dungeonMonsters.ToArray(),
                                 subAreaData.Get(j).useOtherBattleArea,
                                 subAreaData.Get(j).otherBattleArea,
                                 subAreaData.Get(j).UniqueBGM,
                                 subAreaData.Get(j).uniqueMonsters.ToArray());
                        subAreaRedy.Add(subAreaNew);
                    }
                }
            }
            Area areaDat = new Area(
                areaData.Get(i).areaName,
                CalberixBackend.Instance.GetLanguageData(areaData.Get(i).areaDescription, true), 
                (Area.AreaTypes)areaData.Get(i).areaType,
                subAreaRedy.ToArray(),
                areaData.Get(i).battleAreas.ToArray(),
                areaData.Get(i).areaMonsters.ToArray(),
                areaData.Get(i).warLocations.ToArray());

            // Areas come out in the same order as the area database.
            ReadyAreaData.Add(areaDat);
        }
    }
    public Area[] GetData()
    {
        // Clearing first stops repeated calls from returning duplicates, and GetMapData also
        // rebuilds FastTravelData from scratch.
        ReadyAreaData.Clear();
        GetMapData();
        return ReadyAreaData.ToArray();
    }
}
