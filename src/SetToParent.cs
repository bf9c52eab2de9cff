/*
 * On start, moves this object under the first active ParentSlot whose ID equals ParentId, keeping
 * its local transform.
 */
using UnityEngine;

public class SetToParent : MonoBehaviour
{

    [SerializeField] private string ParentId;

    void Start()
    {
        ParentSlot[] ParentSlot = FindObjectsOfType(typeof(ParentSlot)) as ParentSlot[];
        foreach (var ps in ParentSlot)
        {
            if (ps.ID == ParentId)
            {
                transform.SetParent(ps.transform, false);
                break;
            }
        }
    }
}
