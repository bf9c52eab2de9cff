/*
 * Serializable reward line: an item id string with an amount, starting as an empty string and
 * zero.
 */
using Rewired;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Rewired.Integration.UnityUI;
using TMPro;

[System.Serializable]
public class KickstarterRewardItem
{
    public string AllItemID;
    public int Amount;

    public KickstarterRewardItem()
    {
        AllItemID = string.Empty;
        Amount = 0;
    }
}
