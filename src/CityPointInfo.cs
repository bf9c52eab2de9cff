/*
 * Serializable record of a city point's name and visited flag; both constructors start it
 * unvisited.
 */
using UnityEngine;
using System;

[Serializable]
public class CityPointInfo
{
    public string name;
    public bool isVisited;

    public CityPointInfo()
    {
        name = string.Empty;
        isVisited = false;
    }

    public CityPointInfo(string name)
    {
        this.name = name;
        isVisited = false;
    }
}
