/*
 * One chest entry pairing an item ID string with an amount.
 */
using UnityEngine;
using System;

[Serializable]
public class TreasureChest
{
	public string   AllItemID;
	public int      Amount;

    public TreasureChest()
    {
        AllItemID = string.Empty;
        Amount = 0;
    }
}
