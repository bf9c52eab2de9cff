/*
 * Holds the player's HP and points, which ArcheryGame sets, clamps and reports.
 */
using UnityEngine;

[System.Serializable]
public class ArcheryPlayer
{
    private int _hp;
    private int _point;

    public int HP { get { return _hp; } set { _hp = value; } }
    public int Point { get { return _point; } set { _point = value; } }
}
