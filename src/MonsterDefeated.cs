/*
 * Serializable pair of an ID and a count, empty and zero unless the two-argument constructor sets
 * them.
 */
using UnityEngine;

[System.Serializable]
public class MonsterDefeated
{
    public string ID = string.Empty;
    public int Count = 0;

    public MonsterDefeated()
    {
        ID = string.Empty;
        Count = 0;
    }

    public MonsterDefeated(string id, int count)
    {
        ID = id;
        Count = count;
    }
}
