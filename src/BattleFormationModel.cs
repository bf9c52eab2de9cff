using System;
using UnityEngine;

/// <summary>
/// One character's cell in the battle formation, in a saved game. The cell is kept as two floats
/// so the save format does not depend on the engine's vector type.
/// </summary>
[Serializable]
public class BattleFormationModel
{
    public string CharacterID;
    public float X;
    public float Y;

    public BattleFormationModel(string characterID, Vector2 position)
    {
        CharacterID = characterID;
        X = position.x;
        Y = position.y;
    }
}
