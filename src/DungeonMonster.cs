/*
 * Serializable entry giving a monster ID, a version string and a probability multiplier, which
 * defaults to 1.
 */
using System;
using UnityEngine;

[Serializable]
public class DungeonMonster
{
    public string monsterID;
    public string Version;
    public int probabilityMultiplier;

    public DungeonMonster()
    {
        Version = "0";
        monsterID = string.Empty; 
        probabilityMultiplier = 1;
    }
}
