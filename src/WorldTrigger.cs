using System;
using UnityEngine;

/// <summary>
/// A trigger volume in the world. When an object with one of the collTagsDetection tags enters, OnTrigger runs with
/// this trigger and that object; with NeedActivate set it waits for an interact press first, showing the dialogue
/// mark meanwhile. OffTrigger runs when the object leaves. DestroyAfterTrigger is for the handlers to honour.
/// </summary>
public class WorldTrigger : MonoBehaviour
{
    public delegate void TriggerDelegate(WorldTrigger trigger, GameObject objectOnTrigger);

    public TriggerDelegate OnTrigger;
    public TriggerDelegate OffTrigger;

    public string TriggerID = "-1";
    public string[] collTagsDetection = { "PartyLeader" };
    public bool NeedActivate;
    public bool DestroyAfterTrigger;

    protected GameObject _ObjectOnTrigger;
    protected GameObject _MarkPopUpHelper;

    public bool CheckListener()
    {
        return OnTrigger != null;
    }

    public bool CheckTriggerHasListener()
    {
        return OnTrigger != null;
    }

    /// <summary>
    /// Stops the trigger from firing again until its collider is enabled again.
    /// </summary>
    public void Disable()
    {
        Collider coll = GetComponent<Collider>();
        if (coll != null)
        {
            coll.enabled = false;
        }
        StopWaitingActivation();
    }

    private bool IsDetected(Collider coll)
    {
        return coll != null && Array.Exists(collTagsDetection, x => x == coll.tag);
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (!IsDetected(coll))
        {
            return;
        }
        _ObjectOnTrigger = coll.gameObject;
        if (NeedActivate)
        {
            DialogueHelperReference reference = coll.GetComponentInChildren<DialogueHelperReference>();
            _MarkPopUpHelper = reference != null && reference.helper != null ? reference.helper : gameObject;
            PopUpUI.CallDialogueMarkPopUp(_MarkPopUpHelper, true);
            EventManager.Instance.AddListener<Interact>(Activated);
        }
        else if (OnTrigger != null)
        {
            OnTrigger(this, _ObjectOnTrigger);
        }
    }

    private void OnTriggerExit(Collider coll)
    {
        if (!IsDetected(coll))
        {
            return;
        }
        if (OffTrigger != null)
        {
            OffTrigger(this, _ObjectOnTrigger);
        }
        StopWaitingActivation();
        _ObjectOnTrigger = null;
    }

    private void OnDisable()
    {
        StopWaitingActivation();
    }

    private void Activated(Interact e)
    {
        StopWaitingActivation();
        if (OnTrigger != null && _ObjectOnTrigger != null)
        {
            OnTrigger(this, _ObjectOnTrigger);
        }
    }

    private void StopWaitingActivation()
    {
        if (_MarkPopUpHelper != null)
        {
            PopUpUI.CallDialogueMarkPopUp(null, false);
            _MarkPopUpHelper = null;
        }
        if (EventManager.Instance != null)
        {
            EventManager.Instance.RemoveListener<Interact>(Activated);
        }
    }
}
