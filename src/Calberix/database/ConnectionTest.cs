/*
 * Serializable record for one portal connection: source portal, destination, target portal, points
 * to unlock and a sound effect. The constructor sets empty strings and lists and SFX NONE.
 * MapDataConverter drops any connection whose portalTo is still empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Calberix.database
{
    [Serializable]
    public class ConnectionTest
    {
        public string ConnectionName;
        public string portalFrom;
        public string destination;
        public string portalTo;
        public List<string> unlockPoint;
        public List<string> unlockWorldMapPoint;
        public WwiseManager.WorldFX SFX;
        public ConnectionTest()
        {
            ConnectionName = string.Empty;
            portalFrom = string.Empty;
            destination = string.Empty;
            portalTo = string.Empty;
            unlockPoint = new List<string>();
            unlockWorldMapPoint = new List<string>();
            SFX = WwiseManager.WorldFX.NONE;
        }
    }
}
