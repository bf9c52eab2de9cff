/*
 * Serializable encounter sizes, from Small at 0 to Massive at 3.
 */
using UnityEngine;

[System.Serializable]
public enum EncounterSize 
{
    Small,Medium,Large,Massive
}
