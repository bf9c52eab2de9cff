/*
 * Database asset of EditorNodeData records; it adds no members.
 */
using UnityEngine;
using UnityEngine.Audio;
using Calberix.database;

public class MapConnectionNodeDatabase : ScriptableDatabase<EditorNodeData>
{

}
