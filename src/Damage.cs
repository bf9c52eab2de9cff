/*
 * Carries one hit's base damage, a critical flag and the GameObject that owns it.
 */
using System;
using UnityEngine;

[Serializable]
public class Damage
{
    public bool IsCritical;
    public float BaseDamage;
    public GameObject Owner;

    public Damage(bool critical, float damage)
    {
        IsCritical = critical;
        BaseDamage = damage;
    }
}
