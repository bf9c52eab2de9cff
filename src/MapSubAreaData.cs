/*
 * Database asset of SubAreaTest records, matched by prefabName in MapDataConverter.
 */
using UnityEngine;
using UnityEngine.Audio;
using Calberix.database;

public class MapSubAreaData : ScriptableDatabase<SubAreaTest>
{
    
}
