// The party's character prefabs, as the character asset bundle holds them ("Char" + ID): the character's
// MainCharacter script on an otherwise blank model.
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
        BattleArena.Dress(go);
        return Game.Prefab(go);
    }
}
