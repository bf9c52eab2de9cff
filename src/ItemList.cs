/*
 * Implements IItem by storing a data object and naming the game object after it; the data must be
 * a string, because it is cast directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemList : MonoBehaviour, IItem
{
    private object thisObj = new object();

    public void RefreshDetail()
    {
        RefreshData();
    }

    public void SetData(object obj)
    {
        thisObj = obj;
        RefreshData();
    }

    private void RefreshData()
    {
        var thisString = (string)thisObj;
        gameObject.name = thisString.ToString();

    }
}
