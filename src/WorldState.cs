using System;

/// <summary>
/// Where the party stands in a saved game: area, sub-area and portal, chapter and phase, gold,
/// the player's position and rotation, and the play time in seconds.
/// </summary>
[Serializable]
public class WorldState
{
    public string gameArea;
    public string gameSubArea;
    public string gamePortal;
    public int currChapter;
    public int currPhase;
    public int currGold;

    public float PosX, PosY, PosZ;
    public float RotX, RotY, RotZ, RotW;
    public float TimeElapsed;

    public WorldState(string area, string subArea, string portal, int chapter, int phase, int gold)
    {
        gameArea = area;
        gameSubArea = subArea;
        gamePortal = portal;
        currChapter = chapter;
        currPhase = phase;
        currGold = gold;
    }
}
