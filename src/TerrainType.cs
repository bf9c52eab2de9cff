/*
 * Terrain kinds, with Sand as the default value 0.
 */
using UnityEngine;

public enum TerrainType
{
    Sand, Rock, Dringrs_Keep, Water, Snow, Swamp, Wood
}
