/*
 * A power-up's HP, point and time changes and its roll range [MinChance, MaxChance); the copy
 * constructor carries over only HP, Point and Time.
 */
using UnityEngine;

[System.Serializable]
public class PowerUpStatus
{
    public string Title;
    public int HP;
    public int Point;
    public int Time;
    public int MinChance, MaxChance;

    public PowerUpStatus(PowerUpStatus powerup)
    {
        HP = powerup.HP;
        Point = powerup.Point;
        Time = powerup.Time;
    }
}
