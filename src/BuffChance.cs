using System;

/// <summary>
/// A buff that a magic or skill lays on its target, and the chance (in percent) that it lands.
/// </summary>
[Serializable]
public class BuffChance
{
    public Buff BuffEffect;
    public float Chance;

    public BuffChance()
    {
        BuffEffect = new Buff();
        Chance = 0f;
    }
}
