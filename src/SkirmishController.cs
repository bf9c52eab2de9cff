/*
 * Runs a skirmish from menu to reward. Opening the menu freezes world events and refreshes the
 * list. A StartSkirmishEvent stores the chosen skirmish and transitions into war, with the return
 * point taken from EndBattleDest. When the player later arrives at the configured portal, the next
 * screen fade-in starts the ending: the player is held in a sequence state each frame, the
 * transition message picks win or lose, and optional dialogue plays. CloseTournament finally
 * releases control and clears the state flags.
 */
using UnityEngine;
using System.Collections;
using Calberix.GameSettings;
using Calberix.core;

public class SkirmishController : MonoBehaviour
{
    public GameObject SkirmishUI;
    public GameObject RewardUI;
    public SkirmishListGenerator ListGenerator;
    public string EndWinDialogue;
    public string EndLoseDialogue;

    /// <summary>
    /// Comma-separated pair. After the split, index 1 is the portal PlayerBackFromWarHandler waits
    /// for, which is "Portal_trainer" with this default.
    /// </summary>
    [Header("Area Name, Portal Name")]
    public string EndBattleDest = "Ostia_Maerckall_Back,Portal_trainer";
    private string[] dataEndPos;

    SkirmishDataModel _SelectedSkirmish;
    bool _WaitForFinish = false;

    void Awake()
    {
        SkirmishUI.SetActive(false);
        RewardUI.SetActive(false);
        EventManager.Instance.AddListener<SkirmishUIEvent>(SkirmishUIEventHandler);
        EventManager.Instance.AddListener<StartSkirmishEvent>(StartSkirmishEventHandler);
    }

    void OnDestroy()
    {
        // Unity's overloaded bool check skips removal when the EventManager object is already
        // destroyed.
        if(EventManager.Instance)
        {
            EventManager.Instance.RemoveListener<SkirmishUIEvent>(SkirmishUIEventHandler);
            EventManager.Instance.RemoveListener<StartSkirmishEvent>(StartSkirmishEventHandler);
            EventManager.Instance.RemoveListener<PlayerMoveAreaEvent>(PlayerBackFromWarHandler);
        }
    }

    void SkirmishUIEventHandler(SkirmishUIEvent e)
    {
        SkirmishUI.SetActive(e.isOpen);
        if(e.isOpen)
        {
            GlobalGameStatus.Instance.StateStatus[(int)GameState.State.FreezeWorldEvent] = true;
            ListGenerator.UpdateList();
            // Focus is requested one frame later, after the list update has run.
            StartCoroutine(WaitToFocusFirstButton());
        }
        else
            CloseTournament();
    }

    IEnumerator WaitToFocusFirstButton()
    {
        yield return null;
        ListGenerator.FocusToFirstButton();
    }

    void StartSkirmish()
    {
        SkirmishUI.SetActive(false);
        // Subscribed only for the trip to war. EndSkirmish removes it again, so later area moves
        // do not re-run the ending.
        EventManager.Instance.AddListener<PlayerMoveAreaEvent>(PlayerBackFromWarHandler);
        dataEndPos = EndBattleDest.Split(',');
        string id = _SelectedSkirmish.ID;

        TransitionData data = new TransitionData();
        // Sends the player back to the world at EndBattleDest after the war, with "Skirmish" as
        // the message.
        data.mustLose = true;
        data.AfterFinishedGoTo = GameplayType.World;
        data.WorldDestination = EndBattleDest;
        data.Message = "Skirmish";

        WwiseManager.Instance.StopAll();
        WorldSceneManager.TransNonWorldToWar(id, data);
    }

    void StartSkirmishEventHandler(StartSkirmishEvent e)
    {
        GlobalGameStatus.Instance.StateStatus[(int)GameState.State.FreezeWorldEvent] = false;
        GlobalGameStatus.Instance.StateStatus[(int)GameState.State.OnlyMovement] = true;
        _SelectedSkirmish = e.Skirmish;
        StartSkirmish();
    }

    void PlayerBackFromWarHandler(PlayerMoveAreaEvent e)
    {
        if(e.Portal.Equals(dataEndPos[1]))
        {
            StartCoroutine(WaitEndRound());
        }
    }

    IEnumerator WaitEndRound()
    {
        yield return null;
        AreaController.Instance.ScreenFader.OnFadeIn += WaitPlayerReturn;
    }

    void WaitPlayerReturn()
    {
        // Unsubscribes first, so this handler runs once per return.
        AreaController.Instance.ScreenFader.OnFadeIn -= WaitPlayerReturn;
        StartCoroutine(PlayerWaitFinish());

        // Any message other than "EndLose" counts as a win.
        if(WorldSceneManager._Instance.TransData.Message == "EndLose")
            EndSkirmish(false);
        else
            EndSkirmish(true);
    }

    IEnumerator PlayerWaitFinish()
    {
        _WaitForFinish = true;
        // Both states are re-applied every frame until CloseTournament clears the flag, so any
        // other change to them lasts at most one frame.
        while(_WaitForFinish)
        {
            GlobalGameStatus.Instance.StateStatus[(int)GameState.State.OnlyMovement] = true;
            AreaController.Instance.CurrPlayer.GetComponent<PlayerController>().ControllerState = PlayerController.PlayerControllerState.Sequence;
            yield return null;
        }
    }

    void EndSkirmish(bool isWin)
    {
        EventManager.Instance.RemoveListener<PlayerMoveAreaEvent>(PlayerBackFromWarHandler);

        if(isWin)
        {
            if(string.IsNullOrEmpty(EndWinDialogue) == false)
            {
                Dialoguer.StartDialogue(CalberixUtility.GetDialogueID(this.EndWinDialogue));
                // The reward waits until the dialogue ends; GiveReward removes itself from
                // onEnded.
                Dialoguer.events.onEnded += GiveReward;
            }
            else
            {
                GiveReward();
            }

            // Recorded as a fact with value 1 right away, without waiting for the dialogue or the
            // reward.
            PartyManager.Instance.WorldInfo.NewFact("Skirmish " + _SelectedSkirmish.ID, 1f);
        }
        else
        {
            if(string.IsNullOrEmpty(EndLoseDialogue) == false)
            {
                Dialoguer.StartDialogue(CalberixUtility.GetDialogueID(this.EndLoseDialogue));
                Dialoguer.events.onEnded += CloseTournamentLose;
            }
            else
            {
                CloseTournament();
            }
        }
    }

    void GiveReward()
    {
        Dialoguer.events.onEnded -= GiveReward;
        RewardUI.SetActive(true);
        PartyManager.Instance.Inventory.Gold += _SelectedSkirmish.Reward.Money;
        // Raises the inspect event with this skirmish so detail listeners show it next to the
        // reward screen.
        EventManager.Instance.TriggerEvent(new InspectSkirmishEvent(_SelectedSkirmish));

        // Items are looked up by reward.x and added with count reward.y. An unknown item is
        // skipped and the rest are still granted.
        foreach(VectorStringInteger reward in _SelectedSkirmish.Reward.GetItems())
        {
            Item item = CalberixBackend.Instance.ItemData[reward.x];
            if(item == null)
                continue;
            PartyManager.Instance.Inventory.AddItems(item, reward.y);
        }

        StartCoroutine(WaitToCloseTournament());
    }

    IEnumerator WaitToCloseTournament()
    {
        bool finish = false;
        while(finish == false)
        {
            // The yield comes before the first check, so a Confirm press in the frame the reward
            // appears is not counted; the loop ends on the first later press.
            yield return null;
            if(GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm") == true)
                finish = true;
        }
        CloseTournament();
    }

    void CloseTournamentLose()
    {
        Dialoguer.events.onEnded -= CloseTournamentLose;
        CloseTournament();
    }

    void CloseTournament()
    {
        // Clearing the flag ends PlayerWaitFinish. This method is also reached when the menu
        // closes without a skirmish, where it just resets the controller and both state flags.
        _WaitForFinish = false;
        RewardUI.SetActive(false);
        AreaController.Instance.CurrPlayer.GetComponent<PlayerController>().ControllerState = PlayerController.PlayerControllerState.Normal;
        GlobalGameStatus.Instance.StateStatus[(int)GameState.State.OnlyMovement] = false;
        GlobalGameStatus.Instance.StateStatus[(int)GameState.State.FreezeWorldEvent] = false;
    }

    public void OnButtonSelect()
    {
        WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Cursor_Moving);
    }
}
