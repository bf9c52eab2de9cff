using System;
using UnityEngine;

/// <summary>
/// One character's cell in the battle formation, in a saved game. The cell is kept as two floats
/// so the save format does not depend on the engine's vector type. A formation template
/// (CalberixBackend.FormationTemplates) is one too: its Index, Name and FormationLabel (0 or 1, the
/// order in which a loaded game hands templates to the members) and no character.
/// </summary>
[Serializable]
public class BattleFormationModel
{
    public string CharacterID;
    public float X;
    public float Y;
    public int Index;
    public string Name;
    public int FormationLabel;

    public BattleFormationModel()
    {
    }

    public BattleFormationModel(string characterID, Vector2 position)
    {
        CharacterID = characterID;
        X = position.x;
        Y = position.y;
    }
}
