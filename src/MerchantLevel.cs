/*
 * Serializable ID, a level starting at 1, and a list of basic recipe strings.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MerchantLevel
{
    public string ID = string.Empty;
    public int Level = 1;
    public List<string> BasicRecipes = new List<string>();
}
