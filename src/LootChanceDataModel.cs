using System;

/// <summary>
/// Drop chance of loot by rarity; the game reads the first row.
/// </summary>
[Serializable]
public class LootChanceDataModel
{
    public float _CommonChance;
    public float _UnCommonChance;
    public float _RareChance;
    public float _VeryRareChance;
    public float _SuperRareChance;
    public float _BossOnlyChance;
}
