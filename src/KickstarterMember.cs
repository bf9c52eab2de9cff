/*
 * Serializable member record holding a tier name, a username and a password, all starting empty.
 * KickstarterPasswordGenerator overwrites the Password field of every member in its database.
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
public class KickstarterMember 
{
    public string TierName;
    public string Username;
    public string Password;

    public KickstarterMember()
    {
        this.Username = string.Empty;
        this.Password = string.Empty;
        this.TierName = string.Empty;
    }

    public KickstarterTier GetTier()
    {
        for(int i = 0; i < CalberixBackend.Instance.CalberixDatabase.KickstarterTierDatabase.Count; i++)
        {
        }

        return null;
    }
}
