/*
 * Projectile kinds, with None as the default value 0.
 */
using UnityEngine;

public enum ProjectileType
{
    None,
    Arrow,
    Sand,
    Transparant
}
