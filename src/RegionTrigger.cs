/*
 * Sets AreaController.Instance.CurrentRegion to this trigger's RegionName when the party leader
 * enters.
 */
using UnityEngine;

public class RegionTrigger : MonoBehaviour
{
    [SerializeField]
    private string RegionName;

    private void OnTriggerEnter(Collider coll)
    {
        if (AreaController.Instance != null && coll.tag == "PartyLeader")
        {
            AreaController.Instance.CurrentRegion = RegionName;
        }
    }
}
