/*
 * Holds a reward of money plus item entries, each pairing an item ID string in x with an amount in
 * y. GetItems returns a filtered copy of those entries for granting, and drops any blueprint key
 * whose blueprint the party already has.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Reward
{
    public int Money;
    public List<VectorStringInteger> Items;

    public Reward()
    {
        Money = 0;
        Items = new List<VectorStringInteger>();
    }

    //Get reward items, skipping blueprints the party already owns
    public List<VectorStringInteger> GetItems()
    {
        // Filtering works on a copy, so Items stays intact and the same reward can be filtered
        // again later against a changed party.
        List<VectorStringInteger> result = new List<VectorStringInteger>(Items);
        Dictionary<string, Item> itemData = CalberixBackend.Instance.ItemData;

        for (int i = 0; i < Items.Count; i++)
        {
            Item item = itemData[Items[i].x];
            if (item is Key)
            {
                Key keyItemInReward = (Key)item;
                if (keyItemInReward.ItemEffect.Count > 0 && keyItemInReward.ItemEffect[0]._Attribute == Calberix.core.MiscAttribute.Blueprint)
                {
                    if (PartyManager.Instance.UnlockedBlueprints.Exists(x => x.ID.Equals(keyItemInReward.ItemEffect[0]._Value)) ||
                        PartyManager.Instance.Inventory.Contains(keyItemInReward))
                    {
                        result.Remove(result.Find(x => x.x.Equals(keyItemInReward._ID)));
                    }
                }
            }
        }

        return result;
    }
}
