/*
 * Trigger filtered by tag that can require inventory items before it fires. On entry with a
 * matching tag and a subscribed OnTrigger, it checks that every named item is in the inventory,
 * stores the collider's object and fires OnTrigger. When NeedActivate is set, it also shows the
 * popup mark and waits for an Interact event that executes the stored rule response. Exit fires
 * OffTrigger with the stored object, clears it, and undoes the popup and listener.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QueryTrigger : WorldTrigger
{
    public List<Memory> QueryList;

    public List<string> ItemsRequired;

    private void OnTriggerEnter(Collider coll)
    {
        // With nothing subscribed to OnTrigger, both entry and exit do nothing.
        if (Array.Exists(this.collTagsDetection, x => x == coll.tag) && this.OnTrigger != null)            
        {
            if (ItemsRequired.Count > 0)
            {
                for (int i = 0; i < ItemsRequired.Count; i++)
                {
                    Item itemData = CalberixBackend.Instance.ItemData[ItemsRequired[i]];
                    // A single missing item ends the check, and the trigger does not fire for that
                    // entry.
                    if (!PartyManager.Instance.Inventory.Contains(itemData))
                    {
                        return;
                    }
                }
            }

            _ObjectOnTrigger = coll.gameObject;
            if (NeedActivate)
            {
                _MarkPopUpHelper = coll.GetComponent<DialogueHelperReference>().helper;
                PopUpUI.CallDialogueMarkPopUp(_MarkPopUpHelper, true);
                EventManager.Instance.AddListener<Interact>(QueryActivated);
            }
            // OnTrigger fires on entry even when NeedActivate is set; the Interact step only adds
            // running the response.
            this.OnTrigger(this, this._ObjectOnTrigger);
        }
    }

    public void RemoveActivateListener()
    {
        PopUpUI.CallDialogueMarkPopUp(null, false);
        EventManager.Instance.RemoveListener<Interact>(QueryActivated);
    }

    private void OnTriggerExit(Collider coll)
    {
        if (Array.Exists(this.collTagsDetection, x => x == coll.tag) && this.OnTrigger != null)
        {
            if (OffTrigger != null)
            {
                // OffTrigger receives the stored object before it is set to null.
                this.OffTrigger(this, this._ObjectOnTrigger);
            }
            this._ObjectOnTrigger = null;
            if (NeedActivate)
            {
                PopUpUI.CallDialogueMarkPopUp(null, false);
                _MarkPopUpHelper = null;
                EventManager.Instance.RemoveListener<Interact>(QueryActivated);
            }
        }
    }

    private void QueryActivated(Interact e)
    {
        // The listener removes itself, so one Interact runs the response only once per entry.
        EventManager.Instance.RemoveListener<Interact>(QueryActivated);
        PopUpUI.CallDialogueMarkPopUp(null, false);
        DynamicSystemController._Instance.ResponseDB.ExecuteResponse(DynamicSystemController._Instance.RuleDB.Storing());
    }
}
