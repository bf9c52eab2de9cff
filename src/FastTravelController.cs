/*
 * Runs the fast-travel menu's open and close transitions and teleports the party to the chosen
 * destination. Each transition sets _InStateTransition, and the coroutines wait until
 * StateTransitionCompleted clears it. After opening, the first destination button is focused;
 * after closing, a FastTravelUIEvent(false) is fired. When a destination is set, closing defers
 * the teleport until the current dialogue ends. StartTeleport either starts a matching world-event
 * cutscene or flags a plain fast travel that is cleared on the next screen fade-in.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Calberix.core;

public class FastTravelController : MonoBehaviour {

    [SerializeField]
    FastTravelInfo CityInfoHandler;

    [SerializeField]
    GenerateFastTravelPoint FastTravelGenerator;

    [SerializeField]
    Animator FTAnimator;
    bool _InStateTransition;
    string FTDestination;

    bool _IsDialogueWaiting;

    void OnEnable()
    {
        FTDestination = string.Empty;
        StartCoroutine(WaitOpenMenuTransition());
        _IsDialogueWaiting = true;
    }

    void CheckDialogueWaiting()
    {
        Dialoguer.events.onWaitStart -= CheckDialogueWaiting;

        _IsDialogueWaiting = true;
    }

    IEnumerator WaitOpenMenuTransition()
    {

        StateTransitionStarted();
        // Waits until StateTransitionCompleted is called; if it never is, no button gets focus.
        while (_InStateTransition)
        {
            yield return null;
        }        
        TryToFocusFirstButton();
    }

    IEnumerator WaitCloseMenuTransition()
    {


        yield return new WaitForEndOfFrame();

        EventSystem.current.SetSelectedGameObject(this.gameObject);
        FTAnimator.SetTrigger("CloseMenu");
        StateTransitionStarted();

        // The teleport runs only after the dialogue's onEnded fires; with an empty destination,
        // closing only fires the UI event.
        if(!string.IsNullOrEmpty(FTDestination) && _IsDialogueWaiting)
        {
            Dialoguer.events.onEnded += TeleportOnEndDialogue;
        }

        while (_InStateTransition)
        {
            yield return null;
        }

        EventManager.Instance.TriggerEvent(new FastTravelUIEvent(false));

    }

    IEnumerator WaitToTeleport()
    {
        yield return null;
        StartTeleport();
    }


    void EndTeleportDialogueListener()
    {
        Dialoguer.events.onEnded -= TeleportOnEndDialogue;
    }

    void TeleportOnEndDialogue()
    {
        // Unsubscribing first makes this handler run once per close.
        Dialoguer.events.onEnded -= TeleportOnEndDialogue;
        StartTeleport();
    }

    void StartTeleport()
    {
        if (AreaController.Instance != null)
        {
            var worldId = PartyManager.Instance.StoryProgression.ActiveEventID;

            bool hasCutscene = false;
            // Stops at the first active event whose comma-separated trigger list has an entry that
            // CompareString matches to the destination plus Portal_Fast_Travel; for example,
            // destination Harbor is checked against HarborPortal_Fast_Travel.
            for (int i = 0; i < worldId.Count && !hasCutscene; i++)
            {
                QuestWorldEvents qw;
                if (CalberixBackend.Instance.WorldEventData.TryGetValue(worldId[i], out qw))
                {
                    string[] triggerIDs = qw.WorldTriggerID.Split(',');
                    if (System.Array.Exists(triggerIDs, (string x) => CalberixUtility.CompareString(x,FTDestination+"Portal_Fast_Travel")))
                    {
                        hasCutscene = true;
                        AreaController.Instance.PlayingCutscene = qw.WorldEvent;
                        PartyManager.SceneFinished(worldId[i]);
                    }

                }
            }

            // Only a plain fast travel sets the PerformingFastTravel flag; FinishFastTravel clears
            // it and unhooks itself on the next fade-in. The teleport event below is sent in both
            // cases.
            if(!hasCutscene)
            {
                GlobalGameStatus.Instance.StateStatus[(int)ToggleStateStatus.PerformingFastTravel] = true;
                AreaController.Instance.ScreenFader.OnFadeIn += FinishFastTravel;
                
            }

            EventManager.Instance.TriggerEvent(new TeleportPlayerEvent(FTDestination, "Portal_Fast_Travel"));
        }
    }

    void FinishFastTravel()
    {
        GlobalGameStatus.Instance.StateStatus[(int)ToggleStateStatus.PerformingFastTravel] = false;
        AreaController.Instance.ScreenFader.OnFadeIn -= FinishFastTravel;

    }

    void TryToFocusFirstButton()
    {
        // Selects the scrollbar when the generator reports that no button was focused.
        if(!FastTravelGenerator.FocusToFirstButton())
        {
            FastTravelGenerator.ScrollerController.ScrollbarTarget.Select();
        }
    }



    public void SetFastTravelInfo(bool isActive,Area area = null)
    {
        // City info is shown only when active with an area; any other call disables the panel.
        if(isActive && area != null)
        {
            if (CityInfoHandler)
            {
                CityInfoHandler.Set(area.AreaId, area.areaName, area.areaDescription);
            }
        }
        else
        {
            if (CityInfoHandler)
            {
                CityInfoHandler.Disable();
            }
        }
    }

    public void SetDestination(string destination)
    {
        FTDestination = destination;
    }

    public void Close()
    {
        SetFastTravelInfo(false);
        StartCoroutine(WaitCloseMenuTransition());
    }

    public void StateTransitionStarted()
    {
        _InStateTransition = true;
    }
    public void StateTransitionCompleted()
    {
        _InStateTransition = false;

    }

}
