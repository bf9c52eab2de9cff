using UnityEngine;
using System;

/// <summary>
/// Save game data model.
/// </summary>
[Serializable]
public class SaveGameDataModel
{
    /// <summary>
    /// The name.
    /// </summary>
    public string Name;

    /// <summary>
    /// The save data.
    /// </summary>
    public SaveData SaveData;

    /// <summary>
    /// Initializes a new instance of the <see cref="SaveGameDataModel"/> class.
    /// </summary>
    public SaveGameDataModel() {
        // Starts with an empty name and a fresh SaveData, so a new slot always has a save object
        // to write into.
        Name = string.Empty;
        SaveData = new SaveData();
    }
}
