/*
 * Serializable record of a sub-area name with a version string; the default constructor sets both
 * to empty strings.
 */
using UnityEngine;
using System;

[Serializable]
public class SubAreaInfo
{
    public string name;
    public string version;

    public SubAreaInfo()
    {
        name = string.Empty;
        version = string.Empty;
    }

    public SubAreaInfo(string name, string version)
    {
        this.name = name;
        this.version = version;
    }
}
