/*
 * A treasure chest record: its ID plus its list of TreasureChest entries, which starts empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class TreasureChestModel {
	public string ID;
    public List<TreasureChest> Treasures;

    public TreasureChestModel()
    {
        ID = string.Empty;
        Treasures = new List<TreasureChest>();
    }
}
