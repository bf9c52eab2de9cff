/*
 * Forwards trigger enter and exit on this object to the TriggerEnter and TriggerExit delegates,
 * passing the other collider's transform. It also lets owners switch the sensing BoxCollider,
 * found among its children, on or off.
 */
using UnityEngine;

public class EncounterEyeField : MonoBehaviour
{
    private BoxCollider _Col;
    public delegate void onTrigger(Transform objectOnTrigger);
    public onTrigger TriggerEnter;
    public onTrigger TriggerExit;

    private void Awake()
    {
        _Col = CalberixUtility.GetComponentInChildren<BoxCollider>(gameObject);
    }

    public void SetActive(bool active)
    {
        if (_Col)
        {
            _Col.enabled = active;
        }
    }

    void OnDestroy()
    {
        // Dropping subscribers on destroy releases the references this object holds to its owners.
        TriggerEnter = null;
        TriggerExit = null;
    }

    void OnTriggerEnter(Collider c)
    {
        if (TriggerEnter != null)
        {
            TriggerEnter(c.transform);
        }
    }

    void OnTriggerExit(Collider c)
    {
        if (TriggerExit != null)
        {
            TriggerExit(c.transform);
        }
    }
}
