/*
 * Elemental kinds; None is last, at 7, so the default value is Fire.
 */
using UnityEngine;

public enum Element
{
    Fire,
    Water,
    Air,
    Earth,
    Lighting,
    Light,
    Dark,
    None
}
