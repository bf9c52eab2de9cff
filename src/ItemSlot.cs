/*
 * Pairs an Item with a stack count. A slot made from an item starts at 1; an empty slot starts at
 * 0 with no item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemSlot 
{
    public int ItemSlotID;
    public Item ItemMaster;
    public int Stack;

    public ItemSlot(Item item)
    {
        // New item
        this.ItemMaster = item;
        this.Stack = 1;
    }

    public ItemSlot()
    {
        this.ItemMaster = null;
        this.Stack = 0;
    }
}
