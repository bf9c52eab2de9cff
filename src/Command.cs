/*
 * Serializable command data: a hidden index and an Inspector-editable description.
 */
using UnityEngine;

/// <summary>
/// Command.
/// </summary>
[System.Serializable]
public class Command
{
    /// <summary>
    /// Still serialized, but not shown in the Inspector.
    /// </summary>
    [HideInInspector]
    public int Index;

    public string Description;


}
