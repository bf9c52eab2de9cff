/*
 * Base item record: id, name and description keys, category, usability, icon, prices, weight and
 * rarity, with enums for category, usability and rarity. GetName and GetDescription pass the
 * stored Name and Description through CalberixBackend.Instance.GetLanguageData, so those fields
 * hold lookup keys rather than shown text. The copy constructor copies fields through Clone and
 * then adds Usability and RareType, which Clone itself does not copy.
 */
using Calberix.core;
using UnityEngine;

[System.Serializable]
public class Item 
{
    #region Fields
    public string _ID;
    public string Name = string.Empty;
    public Type ItemType;
    public UsabilityType Usability;
    public Sprite Icon;
    public string Description = string.Empty;
    public int BuyPrice;
    public int SellPrice;
    public int Weight;
    public Rarity RareType;
    #endregion

    #region Enum
    public enum Type // Super Category
    {
        Weapon,
        Armor,
        Consumable,
        CraftingMaterial,
        Key,
        /// <summary>
        /// Equals the number of categories before it (5), which matches the size of Inventory's
        /// per-category arrays.
        /// </summary>
        ItemTypeAmount
    }

    public enum UsabilityType
    {
        Normal,
        WeaponCraftable,
        ArmorCraftable,
        Combinable,
        AllCraftable,
        Usable
    }

    public enum Rarity // 0-5
    {
        Common,
        Uncommon,
        Rare,
        VeryRare,
        SuperRare,
        BossOnly
    }
    #endregion
    #region Constructor & Getter & Setter
    public Item() 
    {
        // Default setup
        this._ID = string.Empty;
        this.ItemType = Type.Consumable;
        this.Usability = UsabilityType.Normal;
        this.Name = string.Empty;
        this.Icon = new Sprite();
        this.Description = string.Empty;
        this.BuyPrice = 0;
        this.SellPrice = 0;
        this.Weight = 0;
        this.RareType = Rarity.Common;
    }

    /// <summary>
    /// Clone(Item) is called first, then the two fields it skips are filled in.
    /// </summary>
    public Item(Item item)
    {
        Clone(item);
        this.Usability = item.Usability;
        this.RareType = item.RareType;
    }

    /// <summary>
    /// Usability and RareType are left as they were, and the Icon reference is shared rather than
    /// duplicated.
    /// </summary>
    public void Clone(Item item)
    {
        this._ID = item._ID;
        this.ItemType = item.ItemType;
        this.Name = item.Name;
        this.Icon = item.Icon;
        this.Description = item.Description;
        this.BuyPrice = item.BuyPrice;
        this.SellPrice = item.SellPrice;
        this.Weight = item.Weight;
    }
    #endregion

    public string GetDescription()
    {
        return CalberixBackend.Instance.GetLanguageData(Description);
    }

    public string GetName()
    {
        return CalberixBackend.Instance.GetLanguageData(Name);
    }
}
