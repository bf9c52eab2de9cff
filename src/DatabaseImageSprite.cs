using UnityEngine;

/// <summary>
/// The menus' pictures: character portraits found by the character's name, and one icon for each kind of
/// consumable, in the order of Consumable.ConsumeType.
/// </summary>
public class DatabaseImageSprite : MonoBehaviour
{
    public static DatabaseImageSprite Instance;

    public Sprite[] CharacterSprites = new Sprite[0];
    public Sprite[] ConsumableSprites = new Sprite[0];

    void Awake()
    {
        Instance = this;
    }

    public Sprite GetSpriteCharByName(string charName)
    {
        foreach (Sprite sprite in CharacterSprites)
        {
            if (sprite != null && sprite.name == charName)
            {
                return sprite;
            }
        }
        return null;
    }

    public Sprite GetSpriteItemConsumableByType(Consumable.ConsumeType type)
    {
        int index = (int)type;
        return index >= 0 && index < ConsumableSprites.Length ? ConsumableSprites[index] : null;
    }
}
