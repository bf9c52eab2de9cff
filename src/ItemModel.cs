/*
 * Serializable item ID with a stack count; the default constructor gives an empty ID and a zero
 * stack.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ItemModel
{
    public string ItemId;
    public int Stack;

    public ItemModel()
    {
        ItemId = string.Empty;
        Stack = 0;
    }

    public ItemModel(string id, int stack)
    {
        ItemId = id;
        Stack = stack;
    }
}
