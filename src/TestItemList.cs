/*
 * Refreshes the inherited button list from an inspector string list every time the object is
 * enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestItemList : GenerateObjectList
{
    public List<string> Data = new List<string>();
    private void OnEnable()
    {
        Refresh(Data);
    }
}
