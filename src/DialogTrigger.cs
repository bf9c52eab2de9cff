/*
 * Runs a rule-driven dialogue when this trigger fires. Start subscribes StartDialog to the base
 * OnTrigger, and OnDestroy clears that delegate. StartDialog builds a ResponsiveQuery from a
 * concept symbol, the trigger id, inventory facts if asked for, the latest world facts and the
 * Query pairs. On a match it runs the response and opens the dialogue named by the latest rule
 * result. For an entrance portal, opening waits until the player controller returns to Normal. A
 * global Dialogue state flag is raised while the window is open and cleared when
 * DialogWindowClosed arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogTrigger : WorldTrigger
{
    public VectorStringDouble[] Query;
    public bool UsingInventoryFact = false;
    public bool IsEntrancePortal = false;

    private void Start()
    {
        base.OnTrigger += StartDialog;
    }

    private void OnDestroy()
    {
        // Assigning null drops every subscriber of OnTrigger, not just StartDialog.
        base.OnTrigger = null;
    }

    public void StartDialog(WorldTrigger trigger, GameObject objectOnTrigger)
    {
        ResponsiveQuery q = new ResponsiveQuery();
        q.Add("Concept", (double)CalberixUtility.GetUniqueSymbol("OnDialogTriggerEnter"));
        q.Add("TriggerID", (double)CalberixUtility.GetUniqueSymbol(this.TriggerID));
        if (this.UsingInventoryFact)
        {
            // The Key, CraftingMaterial and Consumable inventory facts are added only when
            // UsingInventoryFact is set.
            q.Add(PartyManager.Instance.Inventory.GetInventoryFacts(Item.Type.Key));
            q.Add(PartyManager.Instance.Inventory.GetInventoryFacts(Item.Type.CraftingMaterial));
            q.Add(PartyManager.Instance.Inventory.GetInventoryFacts(Item.Type.Consumable));
        }
        foreach(Memory m in PartyManager.Instance.WorldInfo.LatestFacts)
        {
            q.Add(m.Name, m.Value);
        }
        // The inspector-set Query pairs are added last, after the world facts.
        foreach (VectorStringDouble v in this.Query)
        {
            q.Add(v.x, v.y);
        }
        if (q.Match())
        {
            // The response is executed before the dialogue opens, and the dialogue name is then
            // read from RuleDB.GetLatestResult().
            DynamicSystemController._Instance.ResponseDB.ExecuteResponse(DynamicSystemController._Instance.RuleDB.Storing());
            if (!IsEntrancePortal)
            {
                TriggerDialog(DynamicSystemController._Instance.RuleDB.GetLatestResult().ResponseName);
            }
            else
            {
                StartCoroutine(WaitPlayerControllerTeleported(DynamicSystemController._Instance.RuleDB.GetLatestResult().ResponseName));
            }
        }
        // Portals skip deactivation here because the coroutine deactivates the object after the
        // dialogue has started.
        if(!IsEntrancePortal && DestroyAfterTrigger)
        {
            this.gameObject.SetActive(false);
        }
    }

    IEnumerator WaitPlayerControllerTeleported(string dialogName)
    {
        PlayerController p = AreaController.Instance.CurrPlayer.GetComponent<PlayerController>();
        // This polls once per frame with no timeout, so the dialogue waits for as long as the
        // controller stays out of Normal.
        while(p.ControllerState != PlayerController.PlayerControllerState.Normal)
        {
            yield return null;
        }

        TriggerDialog(dialogName);

        if(DestroyAfterTrigger)
        {
            this.gameObject.SetActive(false);
        }
    }

    void TriggerDialog(string dialogName)
    {
        GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.State.Dialogue] = true;
        CalberixUtility.StartDialogue(dialogName);
        // DialogueEnd removes itself, so the Dialogue flag is cleared on the first window close
        // after this call.
        EventManager.Instance.AddListener<DialogWindowClosed>(DialogueEnd);
    }

    private void DialogueEnd(DialogWindowClosed e)
    {
        EventManager.Instance.RemoveListener<DialogWindowClosed>(DialogueEnd);
        GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.State.Dialogue] = false;
    }
}
