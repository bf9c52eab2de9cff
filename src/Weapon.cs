/*
 * Builds a weapon profile for one damage type. StrongerTo and WeakerTo come from WeaponCircleData,
 * and WeaponBuff sums the primary and secondary buff values per attribute from the first
 * WeaponCalculationData row of that type. All data is read once in the constructor; the properties
 * only return it.
 */
using System.Collections.Generic;
using Calberix.core;

public class Weapon
{
    public enum AttackType
    {
        Melee,
        Range
    }

    public enum DamageType
    {
        Impact,
        Pierce,
        Slash,
        None
    }

    // For Calculation of Damg Generation
    private Dictionary<Calberix.core.Attribute, float> _WeaponBuff;
    private DamageType _Type;
    private DamageType _StrongerTo;
    private DamageType _WeakerTo;

    public Weapon(DamageType weaponType)
    {
        this._Type = weaponType;
        int wkwk = (int)weaponType;
        // Get weapon circle from databse
        for (int i = 0; i < CalberixBackend.Instance.CalberixDatabase.WeaponCircleData.Count; i++)
        {
            // This loop has no early stop, so if several rows match, the last one wins. With no
            // match, both fields keep DamageType's default value, Impact (0).
            if (CalberixBackend.Instance.CalberixDatabase.WeaponCircleData.Get(i).CurrentWeapon.Equals(weaponType))
            {
                this._StrongerTo = CalberixBackend.Instance.CalberixDatabase.WeaponCircleData.Get(i).StrongerTo;
                this._WeakerTo = CalberixBackend.Instance.CalberixDatabase.WeaponCircleData.Get(i).WeakerTo;
            }
        }

        // Get weapon buff with damage type
        this._WeaponBuff = new Dictionary<Calberix.core.Attribute, float>();
        bool data1Found = false;
        // Only the first row whose DamageType matches is used; an unmatched type leaves WeaponBuff
        // empty.
        for (int i = 0; i < CalberixBackend.Instance.CalberixDatabase.WeaponCalculationData.Count && !data1Found; i++)
        {
            if(CalberixBackend.Instance.CalberixDatabase.WeaponCalculationData.Get(i).DamageType == weaponType)
            {
                foreach (Buff b in CalberixBackend.Instance.CalberixDatabase.WeaponCalculationData.Get(i).WeaponBuff)
                {
                    if (b.Type == BuffType.BASIC_PRIMARY)
                    {
                        foreach (AttributeValue av in b.BuffPrimary)
                        {
                            if (!this._WeaponBuff.ContainsKey(av.AttributeType))
                            {
                                // The (int) cast drops a primary value's fraction on the first add
                                // too: 2.9 is stored as 2.
                                this._WeaponBuff.Add(av.AttributeType, (int)av.value);
                            }
                            else
                            {
                                // Unlike Armor, the running total is also cut to int before each
                                // add. A total of 1.5 followed by a primary value of 2 gives 1 + 2
                                // = 3.
                                this._WeaponBuff[av.AttributeType] = (int)this._WeaponBuff[av.AttributeType] + (int)av.value;
                            }
                        }
                    }
                    else if(b.Type == BuffType.BASIC_SECONDARY)
                    {
                        foreach (AttributeValue av in b.BuffSecondary)
                        {
                            if (!this._WeaponBuff.ContainsKey(av.AttributeType))
                            {
                                this._WeaponBuff.Add(av.AttributeType, av.value);
                            }
                            else
                            {
                                // Only the new secondary value keeps its fraction: a total of 1.5
                                // followed by 0.25 gives 1 + 0.25 = 1.25.
                                this._WeaponBuff[av.AttributeType] = (int)this._WeaponBuff[av.AttributeType] + av.value;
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
    public Dictionary<Calberix.core.Attribute, float> WeaponBuff
    {
        get
        {
            return this._WeaponBuff;
        }
    }

    public DamageType Type
    {
        get
        {
            return this._Type;
        }
    }

    public DamageType StrongerTo
    {
        get
        {
            return this._StrongerTo;
        }
    }

    public DamageType WeakerTo
    {
        get
        {
            return this._WeakerTo;
        }
    }
}
