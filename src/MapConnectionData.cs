/*
 * Database asset of ConnectionTest records, read by MapDataConverter.
 */
using UnityEngine;
using UnityEngine.Audio;
using Calberix.database;

public class MapConnectionData : ScriptableDatabase<ConnectionTest>
{
    
}
