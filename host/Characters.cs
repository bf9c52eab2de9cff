// The party's character prefabs, as the character asset bundle holds them ("Char" + ID): the character's
// MainCharacter script and its ModelChanger over blank model sets.
using Calberix.core;
using UnityEngine;

public static class Characters
{
    public static GameObject Leader()
    {
        return Character(GameData.Leader);
    }

    public static GameObject Character(string id)
    {
        var go = new GameObject("Char" + id);
        go.SetActive(false);
        go.AddComponent<MainCharacter>();
        ModelSets(go, id);
        BattleArena.Dress(go);
        return Game.Prefab(go);
    }

    /// <summary>The character's model sets (outfits, blank) under its ModelChanger, named by the character's ID.</summary>
    public const int ModelSetCount = 4;

    public static ModelChanger ModelSets(GameObject character, string id)
    {
        var changer = character.AddComponent<ModelChanger>();
        changer.ModelID = id;
        changer.ModelSets = new GameObject[ModelSetCount];
        for (int i = 0; i < ModelSetCount; i++)
        {
            changer.ModelSets[i] = new GameObject("ModelSet" + i);
            changer.ModelSets[i].transform.SetParent(character.transform, false);
        }
        return changer;
    }
}
