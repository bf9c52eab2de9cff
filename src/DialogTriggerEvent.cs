/*
 * Lets the player talk to this object. While a collider tagged Interaction is inside the trigger,
 * the dialogue mark shows on DialogHelper (or on this object when none is set) and TalkToNPC
 * listens for Interact. TalkToNPC hides the mark, raises TalkToPlayerEvent(false) and then waits
 * for one of two events. A window close restores the mark and raises TalkToPlayerEvent(true),
 * while a cutscene start only drops both listeners. Leaving the trigger or disabling removes the
 * listeners and hides the mark.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogTriggerEvent : MonoBehaviour
{
    public string ID;
    public GameObject DialogHelper;
    public string DialogueIdNames;

    protected void DialogueEnd(DialogWindowClosed e)
    {
        // isTalking is cleared only after the frame ends, so an Interact raised later in this same
        // frame is still ignored by TalkToNPC.
        StartCoroutine(WaitToIdle());
        PopUpUI.CallDialogueMarkPopUp(DialogHelper ? DialogHelper : gameObject, true, true);
        EventManager.Instance.TriggerEvent(new TalkToPlayerEvent(true));
        EventManager.Instance.RemoveListener<CutsceneStartedEvent>(CutsceneStarted);
        EventManager.Instance.RemoveListener<DialogWindowClosed>(DialogueEnd);
    }

    private bool isTalking;

    IEnumerator WaitToIdle()
    {
        yield return new WaitForEndOfFrame();
        isTalking = false; 
    }

    private void OnTriggerEnter(Collider C)
    {
        if (C.tag == "Interaction")
        {
            // The check keeps repeated trigger entries from subscribing TalkToNPC more than once.
            if (!EventManager.Instance.HasListener<Interact>(TalkToNPC))
            {
                EventManager.Instance.AddListener<Interact>(TalkToNPC);
            }
            PopUpUI.CallDialogueMarkPopUp(DialogHelper ? DialogHelper : gameObject, true, true);
        }
    }

    void OnDisable()
    {
        // When no event manager exists, only an error is logged and the mark is left as it is.
        if (EventManager.Instance)
        {
            EventManager.Instance.RemoveListener<Interact>(TalkToNPC);
            EventManager.Instance.RemoveListener<CutsceneStartedEvent>(CutsceneStarted);
            EventManager.Instance.RemoveListener<DialogWindowClosed>(DialogueEnd);
            PopUpUI.CallDialogueMarkPopUp(DialogHelper ? DialogHelper : gameObject, false, false);
        }
        else
        {
            Debug.LogError("Event manager tidak ada");
        }
    }


    private void OnTriggerExit(Collider C)
    {
        if (C.tag == "Interaction")
        {
            EventManager.Instance.RemoveListener<Interact>(TalkToNPC);
            PopUpUI.CallDialogueMarkPopUp(DialogHelper ? DialogHelper : gameObject, false, false);
        }
    }

    public void TalkToNPC(Interact e)
    {
        if (isTalking)
        {
            return;
        }

        // An empty id means there is nothing to say, so no state changes and no listeners are
        // added.
        if (DialogueIdNames == string.Empty || DialogueIdNames == String.Empty )
        {
            return;
        }

        PopUpUI.CallDialogueMarkPopUp(DialogHelper ? DialogHelper : gameObject, false, false);
        isTalking = true;
        EventManager.Instance.TriggerEvent(new TalkToPlayerEvent(false));
        // Whichever of DialogueEnd or CutsceneStarted runs first removes both of these listeners
        // together.
        EventManager.Instance.AddListener<CutsceneStartedEvent>(CutsceneStarted);
        EventManager.Instance.AddListener<DialogWindowClosed>(DialogueEnd);

        // While Dialoguer global boolean 2 is true no dialogue starts, but the state set above is
        // kept until a close or cutscene event arrives.
        if (!Dialoguer.GetGlobalBoolean(2))
        {
            if (DialogHelper != null && DialogHelper.GetComponent<RegObjDialogue>() != null)
            {
                DialogHelper.GetComponent<RegObjDialogue>().ReRegister();
            }
            CalberixUtility.StartDialogue(DialogueIdNames);
        }

    }

    private void CutsceneStarted(CutsceneStartedEvent e)
    {
        // Unlike DialogueEnd, this leaves the mark hidden and raises no TalkToPlayerEvent.
        EventManager.Instance.RemoveListener<CutsceneStartedEvent>(CutsceneStarted);
        EventManager.Instance.RemoveListener<DialogWindowClosed>(DialogueEnd);
    }
}
