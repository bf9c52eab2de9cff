/*
 * Data holder for portal triggers: arrival offset, walking flag and unlock-by-trigger flag.
 */
using UnityEngine;

public class PortalTrigger : WorldTrigger
{
    public Vector3 arriveOffset;

    public bool triggeredPortalWalking;

    public bool UnlockAndChangeDestinationByTrigger;
}
