/*
 * A serializable reward entry that pairs an item ID string with a price, defaulting to empty and
 * zero.
 */
using UnityEngine;

[System.Serializable]
public class MiniGameReward
{
    public string AllItemID;
    public int Price;

    public MiniGameReward()
    {
        AllItemID = string.Empty;
        Price = 0;
    }
}
