/*
 * Serializable data for the fishing minigame: player stats, fish definitions and hit-area
 * settings. The copy constructors let game code change per-round copies without touching the
 * configured originals.
 */
using UnityEngine;

[System.Serializable]
public class FishingStatus
{

}

[System.Serializable]
public class FishingPlayer
{
    public int HP;
    public int Point;
}

[System.Serializable]
public class Fish
{
    public FishType TypeFish;
    public int HP;
    public int Point;
    public int Time;
    public int PoorChances;
    /// <summary>
    /// FixHP is filled from the source's HP in the copy constructor, so it records the HP the copy
    /// started with.
    /// </summary>
    public int FixHP;

    public Fish(Fish fish)
    {
        TypeFish = fish.TypeFish;
        HP = fish.HP;
        Point = fish.Point;
        Time = fish.Time;
        PoorChances = fish.PoorChances;
        // Reads fish.HP, not fish.FixHP, so a fresh copy's FixHP matches its starting HP.
        FixHP = fish.HP;
    }
}

[System.Serializable]
public class FishingArea
{
    public AreaType TypeArea;
    public int Damage;
    public int Point;
    /// <summary>
    /// PoorDamage is subtracted from the fish's PoorChances on a hit in this area.
    /// </summary>
    public int PoorDamage;

    public FishingArea(FishingArea area)
    {
        TypeArea = area.TypeArea;
        Damage = area.Damage;
        Point = area.Point;
        PoorDamage = area.PoorDamage;
    }
}
