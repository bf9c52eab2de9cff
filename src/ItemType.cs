/*
 * Declares the item subclasses and an armor buff table. Armor, built from an ArmorType, reads the
 * first ArmorCalculationData row of that type and sums its primary and secondary buff values per
 * attribute into ArmorBuff. Consumable adds a consume type, target and particle name to Item. Its
 * subclasses carry the effect data: restored attributes and cured statuses, raised attributes, a
 * magic buff, or misc effects. CraftingMaterial and Key set their own category and hold crafting
 * effects or key effects.
 */
using System.Collections.Generic;
using UnityEngine;
using Calberix.core;

public class ItemType : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
		
    }

    // Update is called once per frame
    void Update()
    {
		
    }
}

/// <summary>
/// Holds the per-attribute buffs for one armor weight class, read once from the database in the
/// constructor.
/// </summary>
public class Armor
{
    public enum ArmorType
    {
        Light,
        Medium,
        Heavy
    }
    // For Calculation of Damg Generation
    private Dictionary<Calberix.core.Attribute, float> _ArmorBuff;
    private ArmorType _Type;

    public Armor(ArmorType armorType)
    {
        this._Type = armorType;
        this._ArmorBuff = new Dictionary<Calberix.core.Attribute, float>();
        // Get armor buff with armor type
        bool data1Found = false;
        // data1Found stops the scan after the first row whose ArmorType matches, so later rows of
        // the same type are ignored. With no match, ArmorBuff stays empty.
        for (int i = 0; i < CalberixBackend.Instance.CalberixDatabase.ArmorCalculationData.Count && !data1Found; i++)
        {
            if(CalberixBackend.Instance.CalberixDatabase.ArmorCalculationData.Get(i).ArmorType == armorType)
            {
				foreach (Buff b in CalberixBackend.Instance.CalberixDatabase.ArmorCalculationData.Get(i).ArmorBuff)
                {
                    // Only BASIC_PRIMARY and BASIC_SECONDARY buffs are summed; buffs of any other
                    // type are skipped.
                    if (b.Type == BuffType.BASIC_PRIMARY)
                    {
                        foreach (AttributeValue av in b.BuffPrimary)
                        {
                            if (!this._ArmorBuff.ContainsKey(av.AttributeType))
                            {
                                // The (int) cast drops the fraction of a primary value, so 2.9 is
                                // stored as 2.
                                this._ArmorBuff.Add(av.AttributeType,(int)av.value);
                            }
                            else
                            {
                                // The primary value is cut to int; fractions already held from
                                // secondary buffs are kept.
                                this._ArmorBuff[av.AttributeType] = this._ArmorBuff[av.AttributeType] + (int)av.value;
                            }
                        }
                    }
                    else if(b.Type == BuffType.BASIC_SECONDARY)
                    {
                        foreach (AttributeValue av in b.BuffSecondary)
                        {
                            if (!this._ArmorBuff.ContainsKey(av.AttributeType))
                            {
                                this._ArmorBuff.Add(av.AttributeType, av.value);
                            }
                            else
                            {
                                // Adding a secondary value here keeps the earlier total's fraction, e.g.
                                // 1.5 then 0.25 gives 1.75.
                                this._ArmorBuff[av.AttributeType] = this._ArmorBuff[av.AttributeType] + av.value;
                            }
                        }
                    }
                }
                data1Found = true;
            }
        }
    }

	/// <summary>
	/// Returns the dictionary itself, so callers can change the stored buffs.
	/// </summary>
	public Dictionary<Calberix.core.Attribute, float> ArmorBuff
    {
        get
        {
            return this._ArmorBuff;
        }
    }

    public ArmorType Type
    {
        get
        {
            return this._Type;
        }
    }
}

[System.Serializable]
public class Consumable : Item
{
    public enum ConsumeType
    {
        Healing,
        Magic,
		Attributes,
        Misc
    }

	public ConsumeType ConsumableType;
	public TargetType Target;
	public string ItemParticle;

	/// <summary>
	/// ItemType is not set here and stays Consumable from Item's constructor.
	/// </summary>
	public Consumable() : base ()
	{
		this.ConsumableType = ConsumeType.Healing;
		this.Target = TargetType.Single;
		this.ItemParticle = string.Empty;
	}
}

[System.Serializable]
public class ConsumableHealing : Consumable
{
    /// <summary>
    /// Hidden from the Unity Inspector but still serialized, since the field is public.
    /// </summary>
    [HideInInspector]
    public List<RestoredAttribute> RestoredAttributes;
    public List<Calberix.core.Status> CuredStatuses;

    [System.Serializable]
    public class RestoredAttribute
    {
        public int _ID; // EDITOR USED ONLY
        public string ItemID; // EDITOR USED ONLY
        public Calberix.core.Attribute _Attribute;
        /// <summary>
        /// Inventory.UseItem reads this as a percentage of the target's max health.
        /// </summary>
        public int Value;

        public RestoredAttribute()
        {
            this._ID = 0;
            this.ItemID = string.Empty;
            this._Attribute = Calberix.core.Attribute.STR;
            this.Value = 0;
        }
    }

	/// <summary>
	/// ConsumableType stays Healing, as set by Consumable's constructor.
	/// </summary>
	public ConsumableHealing() : base ()
	{
        this.RestoredAttributes = new List<RestoredAttribute>();
		this.CuredStatuses = new List<Status>();
	}

    /// <summary>
    /// Appends one block per restored attribute to base.ToString(); CuredStatuses are not listed.
    /// Example: one entry with ID 0, attribute STR and value 5 appends "\nRestoredAttributes : \nID
    /// : 0\n- Attribute : STR\n- Value : 5".
    /// </summary>
    public override string ToString()
    {
        string buff = "\nRestoredAttributes : ";
        foreach (RestoredAttribute a in this.RestoredAttributes)
        {
            buff += "\nID : " + a._ID + 
				  "\n- Attribute : " + a._Attribute + 
				  "\n- Value : " + a.Value;
        }
        return base.ToString() + buff;
    }
}

[System.Serializable]
public class ConsumableMagic : Consumable
{
	public TargetFormation TargetFormation;
    public Buff Buff;

    /// <summary>
    /// Defaults to the Ally formation and an empty Buff.
    /// </summary>
    public ConsumableMagic()
    {
		this.TargetFormation = TargetFormation.Ally;
		this.Buff = new Buff();
    }
}

[System.Serializable]
public class ConsumableAttribute : Consumable
{
    public List<RaisedAttribute> RaisedAttributes;

    [System.Serializable]
    public class RaisedAttribute
    {
        public int _ID; // EDITOR USED ONLY
        public string ItemID; // EDITOR USED ONLY
        public Calberix.core.Attribute _Attribute;
        /// <summary>
        /// Inventory.UseItem passes this value, together with _Attribute, to MainCharacter.LevelUp
        /// for each target.
        /// </summary>
        public int _Value;

        public RaisedAttribute()
        {
            this._ID = 0;
            this.ItemID = string.Empty;
            this._Attribute = Calberix.core.Attribute.STR;
            this._Value = 0;
        }
    }

    /// <summary>
    /// Sets the category and the Attributes consume type, which Inventory.UseItem checks before
    /// casting to this class.
    /// </summary>
    public ConsumableAttribute()
    {
        this.RaisedAttributes = new List<RaisedAttribute>();
        this.ItemType = Type.Consumable;
        this.ConsumableType = ConsumeType.Attributes;
    }

    /// <summary>
    /// Consumable's parameterless constructor runs first. Then overload resolution picks
    /// Clone(ConsumableAttribute), so the consume type, target and raised attributes are copied as
    /// well.
    /// </summary>
    public ConsumableAttribute(ConsumableAttribute item)
	{
		Clone(item);
		this.Usability = item.Usability;
		this.RareType = item.RareType;
	}

	/// <summary>
	/// Copies base fields plus type, target and a new list holding the RaisedAttributes entries.
	/// </summary>
	public void Clone(ConsumableAttribute item)
	{
		base.Clone(item);
		this.ConsumableType = item.ConsumableType;
		this.Target = item.Target;
		// The new list is separate but holds the same RaisedAttribute objects, so editing an entry
		// affects both items.
		this.RaisedAttributes = item.RaisedAttributes != null ? new List<RaisedAttribute>(item.RaisedAttributes) : new List<RaisedAttribute>();
	}
}

[System.Serializable]
public class ConsumableMisc : Consumable
{
    /// <summary>
    /// Hidden from the Unity Inspector but still serialized, since the field is public.
    /// </summary>
    [HideInInspector]
    public List<MiscEffect> MiscEffects;

    [System.Serializable]
    public class MiscEffect
    {
        public int _ID; // EDITOR USED ONLY
        public string ItemID; // EDITOR USED ONLY
        public Calberix.core.MiscAttribute Attribute;
        public int Value;

        public MiscEffect()
        {
            this._ID = 0;
            this.ItemID = string.Empty;
            this.Attribute = Calberix.core.MiscAttribute.InventoryWeight;
            this.Value = 0;
        }
    }
    public ConsumableMisc()
    {
        MiscEffects = new List<MiscEffect>();
    }
}

[System.Serializable]
public class CraftingMaterial : Item
{
    [System.Serializable]
    public class EffectMaterial
    {
        public Calberix.core.Attribute _Attribute;
        public int Value;

        public EffectMaterial()
        {
            this._Attribute = Calberix.core.Attribute.STR;
            this.Value = 0;
        }
    }

    public List<EffectMaterial> EffectsCrafting;
    
    public CraftingMaterial()
    {
        this.EffectsCrafting = new List<EffectMaterial>();
        // New materials start with _ID "LO-" rather than the empty id set by Item's constructor.
        this._ID = "LO-";
        this.ItemType = Type.CraftingMaterial;
        this.Usability = UsabilityType.Combinable;
    }
}

[System.Serializable]
public class Key : Item
{
    [System.Serializable]
    public class KeyEffect
    {
        public Calberix.core.MiscAttribute _Attribute;
        public string _Value;

        public KeyEffect()
        {
            this._Attribute = Calberix.core.MiscAttribute.Blueprint;
            this._Value = string.Empty;
        }
    }

    public List<KeyEffect> ItemEffect;

    public Key()
    {
        // Inventory sorts Key slots by the first two characters of _ID, so key ids need at least
        // two characters. Usability stays Normal from Item's constructor.
        this.ItemType = Type.Key;
        this.ItemEffect = new List<KeyEffect>();
    }
}
