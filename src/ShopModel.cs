/*
 * Serializable shop ID with the list of item IDs it holds.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ShopModel
{
    public string _ID = string.Empty;
    public List<string> itemID = new List<string>();
}
