/*
 * Serializable fish sizes, from Small at 0 up to Legendary at 3.
 */
using UnityEngine;

[System.Serializable]
public enum FishType
{
    Small,
    Medium,
    Large,
    Legendary,
}
