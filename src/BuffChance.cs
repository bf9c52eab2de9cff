/// <summary>
/// A buff or debuff that a skill or magic inflicts, with the percent chance (0-100) that it lands.
/// </summary>
[System.Serializable]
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
