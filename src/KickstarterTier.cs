/*
 * Serializable tier: a name and a list of reward id strings, both starting empty;
 * KickstarterMember stores a tier name in TierName.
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
public class KickstarterTier
{
    public string Name;
    public List<string> KSRewardId;

    public KickstarterTier()
    {
        Name = string.Empty;
        KSRewardId = new List<string>();
    }
}
