/*
 * Picks random consumable items for a shopping minigame and pairs each one with a character grid
 * copied at random from a template list. LoadItems sets the template and counts. LoadSelectedItem
 * then draws item indices until isItemValid accepts one, and GetItem draws template grids until
 * isGridItemValid accepts one. RandomTemp holds the grid names already handed out in the current
 * batch. LoadRandomInput separately fills a list with distinct random integers and uses
 * randomInput to remember the values already drawn.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;

public class ShoppingGameItems
{
    private int SlotCount;
    private int MaxItem;
    private List<ShoppingGame.Grid> Items = new List<ShoppingGame.Grid>();
    private List<int> itemsIndex = new List<int>();
    private List<ShoppingGame.Grid> Template = new List<ShoppingGame.Grid>();

    private List<ShoppingGame.Grid> RandomTemp = new List<ShoppingGame.Grid>();
    private List<int> randomInput = new List<int>();

    //Check is Item can be selected
    bool isItemValid(int index)
    {
        // Accepts only consumables. A magic consumable must target allies, the item needs an icon,
        // and neither its icon nor its index may already be among the chosen items, so no two
        // slots show the same picture.
        Item item = CalberixBackend.Instance.ItemData.Values.ElementAt(index);
        if( item is Consumable)
        {
            var consumable =(Consumable)item;

            if (consumable is ConsumableMagic && ((ConsumableMagic)consumable).TargetFormation != TargetFormation.Ally)
                return false;
            if (item.Icon == null)
                return false;
            for (int i = 0; i < Items.Count; i++)
                if (item.Icon == Items[i].ItemIcon)
                    return false;
            for (int i = 0; i < itemsIndex.Count; i++)
                if (itemsIndex[i] == index)
                    return false;

            return true;
        }
        return false;

    }

    //Check is item grid can be used
    bool isGridItemValid(ShoppingGame.Grid item)
    {
        for (int i = 0; i < RandomTemp.Count; i++)
            if (RandomTemp[i].Name.Equals(item.Name))
                return false;

        // Accepting a grid also records its name, so this check has a side effect: a second call
        // with the same name fails.
        RandomTemp.Add(item);
        return true;
    }

    //Get valid item grid
    ShoppingGame.Grid GetItem(Item item)
    {
        ShoppingGame.Grid grid = new ShoppingGame.Grid();

        //Get item character grid
        do
        {
            grid = ShoppingGame.Grid.CopyData(Template[CalberixUtility.Random(0, SlotCount)]);
        } while (isGridItemValid(grid) == false) ;

        //Set Grid Item
        grid.SetItem(item.GetName(), item.Icon);

        return grid;
    }


    //Randomly load items
    void LoadSelectedItem()
    {
        Items.Clear();
        itemsIndex.Clear();

        int ItemCount = CalberixBackend.Instance.ItemData.Count;
        int round = 0;

        for (int i = 0; i < MaxItem; i++)
        {
            int index = -1;
            do
            {
                //Item ID
                index = CalberixUtility.Random(1, ItemCount);
            } while (isItemValid(index) == false);

            itemsIndex.Add(index);

            //Add to collection
            Items.Add(GetItem(CalberixBackend.Instance.ItemData.Values.ElementAt(index)));

            round++;
            // RandomTemp is emptied every SlotCount items, so grid names repeat only across
            // batches. With SlotCount 3 and MaxItem 6, items 1 to 3 get distinct grids and items 4
            // to 6 get distinct grids.
            if (round >= SlotCount)
            {
                RandomTemp.Clear();
                round = 0;
            }
                
        }
    }

    public void LoadItems(List<ShoppingGame.Grid> result, List<ShoppingGame.Grid> template, int slotCount, int roundCount = 1)
    {
        RandomTemp.Clear();

        Template = template;
        SlotCount = slotCount;
        // One item per template grid per round, so 4 templates with roundCount 2 give 8 items.
        MaxItem = template.Count * roundCount;
        LoadSelectedItem();

        //Copy Value
        for (int i = 0; i < Items.Count; i++)
            result.Add(ShoppingGame.Grid.CopyData(Items[i]));
    }

    bool RandomInputValueValid(int value)
    {
        for(int i=0; i< randomInput.Count; i++)
        {
            if (value == randomInput[i])
                return false;
        }

        return true;
    }

    public void LoadRandomInput(List<int> result, int count)
    {
        randomInput.Clear();

        for(int i=0; i< count; i++)
        {
            int val = 0;
            do
            {
                val = CalberixUtility.Random(0, count);
            } while (RandomInputValueValid(val) == false);

            randomInput.Add(val);
            result.Add(val);
        }
    }
}
