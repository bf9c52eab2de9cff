/*
 * Serializable fast-travel target name with its area type. Constructors that omit the type default
 * it to City, and the parameterless one also leaves the name empty.
 */
using System;

[Serializable]
public class FastTravelAttribute
{
    public string Name;
    public Area.AreaTypes AreaType;

    public FastTravelAttribute()
    {
        Name = string.Empty;
        AreaType = Area.AreaTypes.City;
    }

    public FastTravelAttribute(string name)
    {
        Name = name;
        AreaType = Area.AreaTypes.City;
    }

    public FastTravelAttribute(string name, Area.AreaTypes areaType)
    {
        Name = name;
        AreaType = areaType;
    }
}
