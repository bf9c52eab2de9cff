/*
 * Serializable reward bundle: an id string and a list of KickstarterRewardItem entries, each
 * naming an item id and an amount.
 */
using Rewired;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Rewired.Integration.UnityUI;
using TMPro;

[System.Serializable]
public class KickstarterReward
{
    public string RewardId;
    public List<KickstarterRewardItem> Rewards;

    public KickstarterReward()
    {
        RewardId = string.Empty;
        Rewards = new List<KickstarterRewardItem>();
    }
}
