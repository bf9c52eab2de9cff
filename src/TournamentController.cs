/*
 * Runs a tournament as a chain of battles driven by events and coroutines. Opening the UI lists
 * the tournaments and previews the target encounter. Starting one resets the round counter and
 * sends the player into the first battle, set to return to the world at EndBattleDest. Arriving
 * back at the configured portal advances Round, and after the next screen fade-in PrepareNextRound
 * ends the run as a loss, announces and starts the next round, or ends it as a win. A win grants
 * the reward after an optional dialogue and waits for confirmation before unlocking the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Calberix.core;
using Calberix.database;
using Calberix.GameSettings;

public class TournamentController : MonoBehaviour
{
    public GameObject TournamentUIHolder, RewardUIHolder;
    public GenerateTournamentList TournamentGenerator;

    public BattleAreaData.DungeonArea BattleArena = BattleAreaData.DungeonArea.Ostia;
    [Header("Area Name, Portal Name")]
    public string EndBattleDest = "Ostia_Maerckall_Back,Portal_trainer";
    string[] dataEndPos;

    Tournament _SelectedTournament;
    /// <summary>
    /// Number of rounds, equal to the number of encounter parties. Round counts the rounds already
    /// finished and indexes the next party.
    /// </summary>
    int _RoundCount;
    int Round;
    /// <summary>
    /// While true, PlayerWaitNextRound keeps the player locked every frame. StartNextRound and
    /// CloseTournament clear it.
    /// </summary>
    bool _WaitForNextRound;

    public GameObject EncounterPreview;
    public Transform Camera;
    public Transform PosTargetEncounter;
    public Transform PlaneShadow;
    private string monsPath = "Characters/Encounters/";

    [SerializeField]
    private List<Encounter> InstantiatedEncounters = new List<Encounter>();

    public string EndWinDialogue;
    public string EndLoseDialogue;

    private void Awake()
    {
        TournamentUIHolder.SetActive(false);
        RewardUIHolder.SetActive(false);

        EncounterPreview.SetActive(false);

        EventManager.Instance.AddListener<TournamentUIEvent>(TournamentUIEventHandler);
        EventManager.Instance.AddListener<StartTournamentEvent>(StartTournamentEventHandler);
        EventManager.Instance.AddListener<InspectTournamentEvent>(InspectTournamentEventHandler);

        // Preset encounters are shown for a single frame and then hidden again.
        StartCoroutine(RenderPresetEncounter());
    }

    private void OnDestroy()
    {
        if (EventManager.Instance)
        {
            EventManager.Instance.RemoveListener<TournamentUIEvent>(TournamentUIEventHandler);
            EventManager.Instance.RemoveListener<StartTournamentEvent>(StartTournamentEventHandler);
            // The move-area listener is only added while a tournament runs, so it is removed here
            // too in case the object is destroyed mid-tournament.
            EventManager.Instance.RemoveListener<PlayerMoveAreaEvent>(PlayerBackFromBattleHandler);
            EventManager.Instance.RemoveListener<InspectTournamentEvent>(InspectTournamentEventHandler);
        }
    }

    IEnumerator RenderPresetEncounter()
    {
        if (InstantiatedEncounters.Count > 0)
        {
            for (int i = 0; i < InstantiatedEncounters.Count; i++)
            {
                InstantiatedEncounters[i].gameObject.SetActive(true);
            }
            yield return null;
            for (int i = 0; i < InstantiatedEncounters.Count; i++)
            {
                InstantiatedEncounters[i].gameObject.SetActive(false);
            }
        }
    }

    void Reset()
    {

        Round = 0;
        // Must run after _SelectedTournament is set, since the round count comes from its party
        // list.
        _RoundCount = _SelectedTournament.EncounterPartyOrder.Count;
    }

    #region UI Event Handler
    private void TournamentUIEventHandler(TournamentUIEvent e)
    {
        TournamentUIHolder.SetActive(e.isOpen);

        if (e.isOpen)
        {
            AreaController.Instance.CurrPlayer.GetComponent<PlayerController>().ControllerState = PlayerController.PlayerControllerState.Sequence;
            GlobalGameStatus.Instance.StateStatus[4] = true;//set is in generate tournament to true

            TournamentGenerator.UpdateList();
            StartCoroutine(WaitToFocusFirstButton());
            EncounterPreview.SetActive(true);
        }
        else
        {
            // Closing the UI also runs the end-of-tournament cleanup, which restores normal
            // control and clears both status flags.
            CloseTournament();
            EncounterPreview.SetActive(false);
        }
    }

    IEnumerator WaitToFocusFirstButton()
    {
        yield return null;
        TournamentGenerator.FocusToFirstButton();
    }

    private void StartTournamentEventHandler(StartTournamentEvent e)
    {
        GlobalGameStatus.Instance.StateStatus[4] = false;//to reset that you are leaving generate tournament scene
        GlobalGameStatus.Instance.StateStatus[1] = true;//to lockout player

        _SelectedTournament = e.Tournament;
        Reset();
        StartTournament();

        EncounterPreview.SetActive(false);
    }
    #endregion

    #region Tournament Flow Event
    void StartTournament()
    {
        TournamentUIHolder.SetActive(false);
        dataEndPos = EndBattleDest.Split(new char[] { ',' });
        // Listening for area moves starts here and stops in EndTournament, so portal arrivals only
        // count while a tournament runs.
        EventManager.Instance.AddListener<PlayerMoveAreaEvent>(PlayerBackFromBattleHandler);

        StartNextRound();
    }

    void EndTournament(bool isWin)
    {
        EventManager.Instance.RemoveListener<PlayerMoveAreaEvent>(PlayerBackFromBattleHandler);

        if (isWin)
        {
            if (!string.IsNullOrEmpty(EndWinDialogue))
            {
                Dialoguer.StartDialogue(CalberixUtility.GetDialogueID(EndWinDialogue));
                // GiveReward runs when the dialogue ends and then unsubscribes itself, so it fires
                // once per win.
                Dialoguer.events.onEnded += GiveReward;
            }
            else
                GiveReward();

            // This fact is recorded immediately, while the completion fact and the achievement
            // wait for GiveReward.
            PartyManager.Instance.WorldInfo.NewFact("Tournament " + _SelectedTournament._ID, 1);

        }
        else if (!string.IsNullOrEmpty(EndLoseDialogue))
        {
            Dialoguer.StartDialogue(CalberixUtility.GetDialogueID(EndLoseDialogue));
            Dialoguer.events.onEnded += CloseTournamentLose;
        }
        else CloseTournament();
    }

    void CloseTournamentLose()
    {
        Dialoguer.events.onEnded -= CloseTournamentLose;
        CloseTournament();
    }

    void CloseTournament()
    {
        // Clearing this ends the PlayerWaitNextRound loop, which otherwise keeps re-locking the
        // player every frame.
        _WaitForNextRound = false;
        RewardUIHolder.SetActive(false);
        AreaController.Instance.CurrPlayer.GetComponent<PlayerController>().ControllerState = PlayerController.PlayerControllerState.Normal;
        GlobalGameStatus.Instance.StateStatus[1] = false;//set player movement lockout to false
        GlobalGameStatus.Instance.StateStatus[4] = false;//set is in generate tournament state to false (for re-open tournament menu)
    }


    void GiveReward()
    {
        Dialoguer.events.onEnded -= GiveReward;
        RewardUIHolder.SetActive(true);

        PartyManager.Instance.AchievementData.AddTournamentCompleted(_SelectedTournament._ID, true);
        PartyManager.Instance.WorldInfo.NewFact("TournamentComplete " + _SelectedTournament._ID, 1);

        //Give money
        PartyManager.Instance.Inventory.Gold += _SelectedTournament.Reward.Money;
        //Play Jingle
        WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Receive_Item);
        // Raising the inspect event refreshes the encounter preview for this tournament through
        // InspectTournamentEventHandler.
        EventManager.Instance.TriggerEvent(new InspectTournamentEvent(_SelectedTournament));

        Item item;
        // GetItems leaves out blueprint keys the party already has, and each entry's y is the
        // count added.
        foreach(var it in _SelectedTournament.Reward.GetItems())
        {
            item = CalberixBackend.Instance.ItemData[it.x];
            if (item == null)
                continue;

            PartyManager.Instance.Inventory.AddItems(item, it.y);
        }

        StartCoroutine(WaitToCloseTournament());
    }

    IEnumerator WaitToCloseTournament()
    {
        bool finish = false;
        // The first check happens a frame after the reward appears, so only a later Confirm press,
        // or a left click when mouse support is on, closes it.
        while (!finish)
        {
            yield return null;
            if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm") ||
                (GameSetting.MouseSupport && Input.GetMouseButtonDown(0)))
               finish = true;
        }

        CloseTournament();
    }
    
    void WaitPlayerReturn()
    {
        // Unsubscribed on the first call, so each fade-in after a round triggers PrepareNextRound
        // only once.
        AreaController.Instance.ScreenFader.OnFadeIn -= WaitPlayerReturn;
        StartCoroutine(PrepareNextRound());
    }

    IEnumerator PrepareNextRound()
    {
        // The player stays locked while the next step is decided and during the announcement.
        StartCoroutine(PlayerWaitNextRound());
        // A TransData message of EndLose ends the run as a loss, and any other message counts as a
        // finished round.
        if(WorldSceneManager._Instance.TransData.Message == "EndLose")//lose;
        {
            EndTournament(false);
        }
        else if (Round < _RoundCount)
        {
            // EndRound has already incremented Round, so Round + 1 is the upcoming round: after
            // the first battle Round is 1 and the text shows 2.
            string message = CalberixBackend.Instance.GetLanguageData("L_TournamentNextRound", true).Replace("</RoundNumber>", (Round + 1).ToString());

            PopUpUI.CallDialoguePopUp("Munerator",
                message, GlobalGameStatus.Instance.RegisteredObject["Munerator"]);

            bool finishTalking = false;
            while(!finishTalking)
            {
                yield return null;
                // Waits until status flag 2 is false and Confirm is pressed in the same frame
                // before sending the player to the next battle.
                if (GlobalGameStatus.Instance.StateStatus[2] == false &&
                    GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm"))
                    finishTalking = true;
            }
            StartNextRound();
        }
        else
        {
            EndTournament(true);
        }
    }

    IEnumerator PlayerWaitNextRound()
    {
        _WaitForNextRound = true;
        while (_WaitForNextRound)
        {
            GlobalGameStatus.Instance.StateStatus[1] = true;//to lockout player
            AreaController.Instance.CurrPlayer.GetComponent<PlayerController>().ControllerState = PlayerController.PlayerControllerState.Sequence;
            yield return null;
        }
    }

    string TranslateToOrdinalNumber(int no)
    {
        // For example, 1 gives 1st, 22 gives 22nd, 13 gives 13th because 11 to 13 fall through to
        // th, and 40 gives 40th.
        int val = no % 10;//get last individual number
        if (val >= 1 && val <= 3)
        {
            //Exception: 11th, 12th, 13th
            if (no < 11 || no > 13)
            {
                switch (val)
                {
                    case 1:
                        return no.ToString() + "st";
                    case 2:
                        return no.ToString() + "nd";
                    case 3:
                        return no.ToString() + "rd";
                    default:
                        return no.ToString() + "th";
                }
            }
        }

        return no.ToString() + "th";
    }

    void StartNextRound()
    {
        string battleArea = BattleAreaData.GetBattleAreaName(BattleArena);
        // Round indexes the party list. With three parties, Rounds 0, 1 and 2 fight them in order,
        // and PrepareNextRound stops calling this once Round reaches 3.
        string encounter = _SelectedTournament.EncounterPartyOrder[Round];
        string destination = EndBattleDest;
        // Clearing the flag lets PlayerWaitNextRound finish before the scene changes.
        _WaitForNextRound = false;

        TransitionData data = new TransitionData();
        {
            // mustLose and the Tournament message go with the battle, and the return destination
            // is the unsplit EndBattleDest string.
            data.mustLose = true;
            data.AfterFinishedGoTo = GameplayType.World;
            data.WorldDestination = destination;
            data.Message = "Tournament";
        }
        WwiseManager.Instance.StopAll();
        WwiseManager.Instance.PlaySFX(WwiseManager.BattleFX.Battle_transition_wind);
        WorldSceneManager.TransNonWorldToBattle(battleArea, encounter, data);
    }

    IEnumerator WaitEndRound()
    {
        yield return null;
        EndRound();
    }

    void EndRound()
    {
        Round++;

        // Round is counted at arrival, but the next step waits until the screen has faded back in.
        AreaController.Instance.ScreenFader.OnFadeIn += WaitPlayerReturn;
    }

    void PlayerBackFromBattleHandler(PlayerMoveAreaEvent e)
    {
        // Only arrivals through the tournament's return portal end a round, and other area moves
        // are ignored.
        if (e.Portal.Equals(dataEndPos[1]))
        {
            StartCoroutine(WaitEndRound());
        }
    }
    #endregion

    #region Inspect Data
    private void InspectTournamentEventHandler(InspectTournamentEvent e)
    {
        Encounter sceneMons = null;
        string monsterName = string.Empty;


        EncounterDataModel encounterData = null;

        // Linear scan for the tournament's target encounter. The prefab name is preferred, falling
        // back to the ID when PrefabName is empty.
        for (int i = 0; i < CalberixBackend.Instance.CalberixDatabase.EncounterData.Count; i++)
        {
            encounterData = CalberixBackend.Instance.CalberixDatabase.EncounterData.Get(i);
            if (encounterData.ID.Equals(e.Tournament.TargetEncounterID))
            {
                monsterName = string.IsNullOrEmpty(encounterData.PrefabName) ? encounterData.ID : encounterData.PrefabName;
                break;
            }
        }

        // Every cached preview other than the target is hidden, and a match is kept but only shown
        // further down.
        for (int i = 0; i < InstantiatedEncounters.Count; i++)
        {
            if (InstantiatedEncounters[i].name.Equals(monsterName))
            {
                sceneMons = InstantiatedEncounters[i];
            }
            else InstantiatedEncounters[i].gameObject.SetActive(false);
        }

        if (PlaneShadow)
            PlaneShadow.gameObject.SetActive(false);

        // With no matching encounter the shadow stays hidden and no preview is shown.
        if (string.IsNullOrEmpty(monsterName))
        {
            return;
        }

        if (PlaneShadow)
            PlaneShadow.gameObject.SetActive(true);


        if (sceneMons != null)
        {
            sceneMons.gameObject.SetActive(true);
            BattleHelper helper = sceneMons.GetComponent<BattleHelper>();
            if (helper != null && helper.CameraInfoHelper != null)
            {
                // The camera rig takes the helper's local pose: the position goes on the camera's
                // parent and the rotation on the camera itself.
                var trans = helper.CameraInfoHelper;
                Vector3 pos = new Vector3(trans.transform.localPosition.x, trans.transform.localPosition.y, trans.transform.localPosition.z);
                Vector3 angle = trans.transform.localEulerAngles;

                this.Camera.transform.parent.localPosition = pos;
                this.Camera.transform.localEulerAngles = angle;
            }
            // A reused preview restarts its PREVIEW animation from the beginning one frame after
            // being reactivated.
            StartCoroutine(WaitToPreviewAnim(sceneMons));
        }
        else
        {
            AssetBundle assetBundle = AssetBundleManager.GetBundle(AssetBundleManager.AssetBundleType.Encounter);

            GameObject sceneMonsterEntity = Instantiate(assetBundle.LoadAsset<GameObject>(monsterName)) as GameObject;
            sceneMons = sceneMonsterEntity.GetComponent<Encounter>();
            // Naming the instance after monsterName lets later inspections find it in
            // InstantiatedEncounters instead of loading it again.
            sceneMons.name = monsterName;
            sceneMons.MonsterSize = encounterData.MonsterSize;

            // Parented under PosTargetEncounter and reset to its local origin, so every preview
            // sits at the same spot.
            sceneMons.transform.SetParent(PosTargetEncounter);
            sceneMons.transform.localPosition = Vector3.zero;
            sceneMons.transform.localRotation = new Quaternion(0, 0, 0, 0);
            sceneMons.transform.localScale = Vector3.one;

            BattleHelper helper = sceneMons.GetComponent<BattleHelper>();
            if (helper != null && helper.CameraInfoHelper != null)
            {
                var trans = helper.CameraInfoHelper;
                Vector3 pos = new Vector3(trans.transform.localPosition.x, trans.transform.localPosition.y, trans.transform.localPosition.z);
                Vector3 angle = trans.transform.localEulerAngles;

                this.Camera.transform.parent.localPosition = pos;
                this.Camera.transform.localEulerAngles = angle;
            }

            sceneMons.GetComponent<Animator>().Play("PREVIEW");
            InstantiatedEncounters.Add(sceneMons);

            // Unload(false) frees the bundle but keeps the assets already loaded from it, so the
            // spawned preview stays intact.
            assetBundle.Unload(false);
        }
        if (PlaneShadow)
        {
            // The shadow plane follows the preview's world position and rotation.
            PlaneShadow.position = sceneMons.transform.position;
            PlaneShadow.rotation = sceneMons.transform.rotation;
        }
    }

    IEnumerator WaitToPreviewAnim(Encounter encounter)
    {
        yield return null;
        encounter.GetComponent<Animator>().Play("PREVIEW", -1, 0.0f);
    }
    #endregion

    public void OnButtonSelect()
    {
        WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Cursor_Moving);
    }
}
