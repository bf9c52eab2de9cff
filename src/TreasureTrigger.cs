using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A treasure chest: taking it puts every item of its chest (by ID) into the inventory, remembers it as taken and
/// shows what was found.
/// </summary>
public class TreasureTrigger : WorldTrigger
{
    public string ID;

    public void TakeAllItems()
    {
        TreasureChestModel chest = CalberixBackend.Instance.GetTreasureChest(ID);
        List<VectorStringInteger> itemList = new List<VectorStringInteger>();
        if (chest != null)
        {
            foreach (TreasureChest treasure in chest.Treasures)
            {
                PartyManager.Instance.Inventory.AddItems(CalberixBackend.Instance.ItemData[treasure.AllItemID], treasure.Amount);
                itemList.Add(new VectorStringInteger(treasure.AllItemID, treasure.Amount));
            }
        }
        PartyManager.Instance.WorldInfo.TakenTreasures.Add(ID);
        GetComponent<Collider>().enabled = false;
        EventManager.Instance.TriggerEvent(new TreasureChestEvent(itemList));
    }
}
