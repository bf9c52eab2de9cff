/*
 * Pairs an item and an amount with a drop chance. The two-argument constructor takes the chance
 * from the first row of lootChanceData according to the item's rarity; the three-argument one uses
 * the chance it is given. Both store through SetLoot, and Chance is read-only afterwards.
 */
using UnityEngine;

public class Loot {

    public Item ItemLoot;
    public int Amount;
    private float _Chance;

    public Loot(Item item, int amount)
    {
        // Stays 0 for a rarity without a case, giving that loot a chance of 0. A Rare item, for
        // example, takes _RareChance from row 0.
        float wkwk = 0;
        switch (item.RareType)
        {
            case Item.Rarity.Common :
                wkwk = CalberixBackend.Instance.CalberixDatabase.lootChanceData.Get(0)._CommonChance;
                break;
            case Item.Rarity.Uncommon:
                wkwk = CalberixBackend.Instance.CalberixDatabase.lootChanceData.Get(0)._UnCommonChance;
                break;
            case Item.Rarity.Rare:
                wkwk = CalberixBackend.Instance.CalberixDatabase.lootChanceData.Get(0)._RareChance;
                break;
            case Item.Rarity.VeryRare:
                wkwk = CalberixBackend.Instance.CalberixDatabase.lootChanceData.Get(0)._VeryRareChance;
                break;
            case Item.Rarity.SuperRare:
                wkwk = CalberixBackend.Instance.CalberixDatabase.lootChanceData.Get(0)._SuperRareChance;
                break;
            case Item.Rarity.BossOnly:
                wkwk = CalberixBackend.Instance.CalberixDatabase.lootChanceData.Get(0)._BossOnlyChance;
                break;
        }
        SetLoot(item, amount, wkwk);
    }

    public Loot(Item item, int amount,float chance)
    {
        SetLoot(item, amount, chance);
    }

    public float Chance
    {
        get
        {
            return _Chance;
        }
    }

    private void SetLoot(Item item, int amount,float chance)
    {
        this.ItemLoot = item;
        this.Amount = amount;
        this._Chance = chance;
    }
}
