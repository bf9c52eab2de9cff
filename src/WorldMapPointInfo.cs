/*
 * Serializable record of a world map point's name and visited flag; both constructors start it
 * unvisited.
 */
using System;

[Serializable]
public class WorldMapPointInfo
{
    public string name;
    public bool isVisited;

    public WorldMapPointInfo()
    {
        name = string.Empty;
        isVisited = false;
    }

    public WorldMapPointInfo(string name)
    {
        this.name = name;
        isVisited = false;
    }
}
