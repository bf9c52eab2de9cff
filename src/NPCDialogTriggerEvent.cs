/*
 * Watches a box trigger for the player's Interaction collider and links the Interact event to the
 * parent NPCBehaviour. On entry it registers with the InteractionListener, subscribes TalkToNPC
 * once and shows the dialogue mark unless the NPC is talking. During the NPC's post-dialogue wait,
 * a coroutine shows the mark once the wait ends. Leaving the trigger or disabling the collider
 * unsubscribes and hides the mark.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class NPCDialogTriggerEvent : InteractionTrigger
{
    private NPCBehaviour _NPCBehaviour;
    private bool _IsCallDialogueMark;
    private bool _IsInInteraction;
    private bool _IsOnWaitIdle;
    private BoxCollider _Col;

    private void Start()
    {
        _Col = GetComponent<BoxCollider>();
        _NPCBehaviour = gameObject.GetComponentInParent<NPCBehaviour>();
    }

    private void OnTriggerEnter(Collider C)
    {
        if (C.tag == "Interaction")
        {
            _IsInInteraction = true;
            C.GetComponent<InteractionListener>().AddEvent(this);

            // The HasListener check keeps repeated entries from subscribing the handler more than
            // once.
            if (!EventManager.Instance.HasListener<Interact>(TalkToNPC))
            {
                EventManager.Instance.AddListener<Interact>(TalkToNPC);
            }

            if (_NPCBehaviour._StateNPC != NPC.NPCState.Talking)
            {
                PopUpUI.CallDialogueMarkPopUp(C.GetComponent<DialogueHelperReference>().helper, true, true);
                _IsCallDialogueMark = true;
            }
            else if (_NPCBehaviour.IsWaitIdle && !_IsOnWaitIdle)
            {
                StartCoroutine(WaitIdleFromTalk(C));
            }
        }
    }

    private void OnDisable()
    {
        RemoveListener();
    }

    private void OnTriggerExit(Collider C)
    {
        if (C.tag == "Interaction")
        {
            C.GetComponent<InteractionListener>().RemoveEvent(this);
            RemoveListener();
        }

        // This flag is cleared for any collider that leaves, not only Interaction ones.
        _IsInInteraction = false;
    }

    public override void RemoveListener()
    {
        if (EventManager.Instance)
        {
            EventManager.Instance.RemoveListener<Interact>(TalkToNPC);
        }
        else
        {
            Debug.LogError("Event manager tidak ada");
        }

        if (_IsCallDialogueMark)
        {
            PopUpUI.CallDialogueMarkPopUp(null, false, false);
            _IsCallDialogueMark = false;
        }
    }

    public void SetActiveCollider(bool active)
    {
        if (active)
        {
            _Col.enabled = true;
        }
        else
        {
            _Col.enabled = false;
            RemoveListener();
        }
    }

    /// <summary>
    /// The order matters: talkedCharacter sets TargetPosition before the State change runs
    /// TalkingEvent, which turns the NPC toward that point.
    /// </summary>
    public void TalkToNPC(Interact e)
    {
        if (_NPCBehaviour.State == NPC.NPCState.Talking) return;
        
        _NPCBehaviour.InterruptAIActivity();
        _NPCBehaviour.talkedCharacter = e.TalkedCharacter;
        _NPCBehaviour.State = NPC.NPCState.Talking;
        
        EventManager.Instance.TriggerEvent(new RespondInteract(_NPCBehaviour.gameObject));
    }

    IEnumerator WaitIdleFromTalk(Collider C)
    {
        _IsOnWaitIdle = true;
        while (_NPCBehaviour.IsWaitIdle)
        {
            yield return null;
        }

        // The mark is shown only if the player is still inside the trigger when the wait ends.
        if (_IsInInteraction)
        {
            PopUpUI.CallDialogueMarkPopUp(C.GetComponent<DialogueHelperReference>().helper, true, true);
            _IsCallDialogueMark = true;
        }

        _IsOnWaitIdle = false;
    }
    
    
}
