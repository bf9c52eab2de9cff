/*
 * Database asset of AreaTest records, read by MapDataConverter.
 */
using Calberix.database;
using UnityEngine;
using UnityEngine.Audio;

public class MapAreaDatabase : ScriptableDatabase<AreaTest>
{
    
}
