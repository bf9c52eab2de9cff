/*
 * Runs the mini-game loop. It reacts to events that open the leaderboard or trade menu, start a
 * chosen game, and close that game with a score. Starting a game fades the screen, may hide the
 * current area and player, and then either activates a configured object or raises a game-specific
 * event. Closing undoes those steps, restores the saved BGM, adds training points to the world
 * facts and shows the result. StateStatus[4] is set true while a menu or result is on screen, and
 * false during play and after BackToNormal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class MiniGameMenu : MonoBehaviour
{
    /// <summary>
    /// The type that the inspector's "Play Mini Game" context entry starts through PlayTest.
    /// </summary>
    [ContextMenuItem("Play Mini Game", "PlayTest")]
    [SerializeField]
    private MiniGameType PlayTestGame;
    [SerializeField]
    private Image GamePreview;
    [SerializeField]
    private Text[] Title;
    [SerializeField]
    private GameObject Menu;
    [SerializeField]
    private MiniGameInfo Info;
    [SerializeField]
    private MiniGameResult Result;
    [SerializeField]
    private GameObject TradeRewardMenu;

    [SerializeField]
    private MiniGameObject[] MiniGameObjects;

    /// <summary>
    /// Per-game settings edited in the inspector, keyed by MiniGameType once LoadGames runs.
    /// </summary>
    [Serializable]
    public class MiniGameObject
    {
        public MiniGameType MiniGameType;
        /// <summary>
        /// When MiniGameObj is null, opening and closing go through MiniGameEvent, which only
        /// reacts to Fencing.
        /// </summary>
        [Header("If not filled, then use that minigame event")]
        public GameObject MiniGameObj;
        public bool DisableCurrentArea;
        public string Description;
        /// <summary>
        /// Start overwrites this with the backend score. SubmitScore divides by it, so a value of
        /// zero throws there.
        /// </summary>
        public int TrainingPointScore;
        public bool AllowPause;
    }

    /// <summary>
    /// Rebuilt from MiniGameObjects on every enable. Play, score and result code all look up
    /// selectedMiniGame here.
    /// </summary>
    private Dictionary<MiniGameType, MiniGameObject> MiniGames;

    /// <summary>
    /// Set by the leaderboard, SetMiniGameType and PlayGame. SubmitScore only acts when the
    /// incoming type matches it.
    /// </summary>
    private MiniGameType selectedMiniGame;

    /// <summary>
    /// Captured when play starts and again after the opening fade, then replayed by CloseGame.
    /// </summary>
    private WwiseManager.BGM lastBgm;

    private void Start()
    {
        for (int i = 0; i < MiniGameObjects.Length; ++i)
        {
            // The key is "TrainingPoint_" plus the enum name, for example "TrainingPoint_Fencing".
            // The cast to int drops any fraction.
            MiniGameObjects[i].TrainingPointScore = (int)CalberixBackend.Instance.GetMiniGameScore("TrainingPoint_" + MiniGameObjects[i].MiniGameType.ToString());
        }
    }

    private void PlayTest()
    {
        selectedMiniGame = PlayTestGame;
        PlayGame();
    }

    /// <summary>
    /// Waits one frame so the hide request fires after the current frame's menu activation.
    /// </summary>
    private IEnumerator HideDialogue()
    {
        yield return null;
        EventManager.Instance.TriggerEvent(new HideDialogueEvent());
    }

    private void OnEnable()
    {
        // The dictionary is built before any handler is registered, so handlers never see it
        // unfilled.
        LoadGames();
        if (EventManager.Instance != null)
            EventManager.Instance.AddListener<PlayMiniGameEvent>(PlayMiniGame);
        if (EventManager.Instance != null)
            EventManager.Instance.AddListener<OpenMiniGameLeaderboardEvent>(OpenLeaderboard);
        if (EventManager.Instance != null)
            EventManager.Instance.AddListener<CloseMiniGameScoreEvent>(SubmitScore);
        if (EventManager.Instance != null)
            EventManager.Instance.AddListener<OpenMiniGameTradePointEvent>(OpenTradeboard);
    }

    private void OnDisable()
    {
        if (EventManager.Instance != null)
            EventManager.Instance.RemoveListener<PlayMiniGameEvent>(PlayMiniGame);
        if (EventManager.Instance != null)
            EventManager.Instance.RemoveListener<OpenMiniGameLeaderboardEvent>(OpenLeaderboard);
        if (EventManager.Instance != null)
            EventManager.Instance.RemoveListener<CloseMiniGameScoreEvent>(SubmitScore);
        if (EventManager.Instance != null)
            EventManager.Instance.RemoveListener<OpenMiniGameTradePointEvent>(OpenTradeboard);
    }

    private void OpenTradeboard(OpenMiniGameTradePointEvent e)
    {
        if (e.open)
        {
            GlobalGameStatus.Instance.StateStatus[4] = true;
            TradeRewardMenu.SetActive(true);
            StartCoroutine(HideDialogue());
        }
        else
        {
            GlobalGameStatus.Instance.StateStatus[4] = false;
            TradeRewardMenu.SetActive(false);
        }
    }

    public void SetMiniGameType(MiniGameType type)
    {
        selectedMiniGame = type;
    }

    private void PlayMiniGame(PlayMiniGameEvent e)
    {
        PlayGame(e.type);
    }

    private void OpenLeaderboard(OpenMiniGameLeaderboardEvent e)
    {
        if (e.open)
        {
            GlobalGameStatus.Instance.StateStatus[4] = true;
            selectedMiniGame = e.type;
            // Every title shows the lowercased language text for the game's enum name, with its
            // font swapped by FindFont.
            string lang = CalberixBackend.Instance.GetLanguageData(e.type.ToString());
            foreach (var title in Title)
            {
                title.text = lang.ToLower();
                title.font = CalberixBackend.Instance.FindFont(title.font);
            }

            // The sprite key is "MiniGame" plus the enum name. If no sprite is found, the previous
            // preview stays.
            Sprite gameSprite = CalberixBackend.Instance.GetSpriteData("MiniGame" + selectedMiniGame.ToString());
            if (gameSprite != null)
            {
                GamePreview.sprite = gameSprite;
            }

            Menu.SetActive(true);
            // The info panel is filled one frame after the menu is activated.
            StartCoroutine(wait());
            StartCoroutine(HideDialogue());
        }
        else
        {
            GlobalGameStatus.Instance.StateStatus[4] = false;
            Menu.SetActive(false);
        }
    }

    private void SubmitScore(CloseMiniGameScoreEvent e)
    {
        if(e.type == selectedMiniGame)
        {
            int result = -1;
            // Integer division truncates, so a score of 250 with TrainingPointScore 100 gives 2
            // points. A type missing from MiniGames throws KeyNotFoundException.
            int trainingPoint = e.score / MiniGames[selectedMiniGame].TrainingPointScore;

            int currentPoint = trainingPoint;
            // New points are added to the stored fact, so an existing 5 plus 2 is saved as 7. With
            // no fact yet, only the new points are stored.
            Fact p = PartyManager.Instance.WorldInfo.GetFact("TrainingPoint");

            if (p != null)
            {
                currentPoint += (int)p.Value;
            }

            PartyManager.Instance.WorldInfo.NewFact("TrainingPoint", currentPoint);

            PartyManager.Instance.MiniGameLeaderboard.SetNewData(e.score, selectedMiniGame, out result);

            // The award is computed before the close fade starts, and the fade ends by showing
            // this score and point count.
            StartCoroutine(CloseGame(e.score, trainingPoint));
        }
    }

    /// <summary>
    /// Takes an int and casts it to MiniGameType. Types not in the dictionary get the parameterless
    /// SetInfo.
    /// </summary>
    private void OnSelectGame(int miniGame)
    {
        if(MiniGames.ContainsKey((MiniGameType)miniGame))
        {
            Info.SetInfo(MiniGames[(MiniGameType)miniGame]);
        }
        else
        {
            Info.SetInfo();
        }
    }

    private IEnumerator wait()
    {
        yield return null;
        OnSelectGame((int)selectedMiniGame);
    }

    private void LoadGames()
    {
        // Add throws ArgumentException if two entries share a MiniGameType. Any game object active
        // in the hierarchy is deactivated, so each game starts hidden.
        MiniGames = new Dictionary<MiniGameType, MiniGameObject>();
        foreach (var game in MiniGameObjects)
        {
            if(game.MiniGameObj != null && game.MiniGameObj.activeInHierarchy)
            {
                game.MiniGameObj.SetActive(false);
            }
            MiniGames.Add(game.MiniGameType, game);
        }
    }

    public void PlayGame()
    {
        PlayGame(selectedMiniGame);
    }

    /// <summary>
    /// Fallback for games without an object: only Fencing is handled, and every other type does
    /// nothing.
    /// </summary>
    private void MiniGameEvent(MiniGameType type, bool open)
    {
        switch (type)
        {
            case MiniGameType.Fencing:
                if (open)
                {
                    // The start point is one unit in front of the NPC found on the registered
                    // object, its parents or its children, in that order. It stays at Vector3.zero
                    // if none is found.
                    GameObject obj = GlobalGameStatus.GetRegisteredObject("fencingnpc");
                    Vector3 startPos = Vector3.zero;
                    if (obj)
                    {
                        NPC npc = obj.GetComponent<NPC>();
                        if (npc == null)
                        {
                            npc = obj.GetComponentInParent<NPC>();
                        }
                        if (npc == null)
                        {
                            npc = obj.GetComponentInChildren<NPC>();
                        }
                        if (npc != null)
                        {
                            startPos = npc.transform.position + npc.transform.forward * 1;
                        }
                    }
                    EventManager.Instance.TriggerEvent(new FencingGameEvent(string.Empty, true, startPos));
                }
                else
                {
                    EventManager.Instance.TriggerEvent(new CloseFencingEvent());
                }
                break;
        }
    }

    /// <summary>
    /// Types missing from MiniGames are ignored. Otherwise pause is set from AllowPause, the status
    /// flag is cleared, the dialogue mark is hidden, and the opening sequence runs.
    /// </summary>
    public void PlayGame(MiniGameType minigame)
    {
        if (MiniGames.ContainsKey(minigame))
        {
            selectedMiniGame = minigame;
            EventManager.Instance.TriggerEvent(new SetEnablePauseEvent(MiniGames[selectedMiniGame].AllowPause));

            GlobalGameStatus.Instance.StateStatus[4] = false;

            lastBgm = AreaController.Instance.CurrSubAreaData.GetBGM();

            PopUpUI.CallDialogueMarkPopUp(null, false, false);

            StartCoroutine(OpenGame(minigame));
        }
    }

    /// <summary>
    /// After one frame, the player is locked into Sequence control and zoom-out is disabled. Then
    /// one second fading to black and one fading to clear pass before the area is swapped and the
    /// game is shown.
    /// </summary>
    private IEnumerator OpenGame(MiniGameType type)
    {
        yield return null;
        AreaController.Instance.CurrPlayer.GetComponent<PlayerController>().ControllerState = PlayerController.PlayerControllerState.Sequence;

        selectedMiniGame = type;
        AreaController.Instance.DisableZoomOut = true;

        AreaController.Instance.ScreenFader.FadeToBlack(1f);
        yield return new WaitForSeconds(1f);
        AreaController.Instance.ScreenFader.FadeToClear(1f);
        yield return new WaitForSeconds(1f);

        if (MiniGames[selectedMiniGame].DisableCurrentArea)
        {
            AreaController.Instance.CurrPrefab.SetActive(false);
            AreaController.Instance.CurrPlayer.SetActive(false);
        }

        lastBgm = AreaController.Instance.CurrSubAreaData.GetBGM();

        if (MiniGames[type].MiniGameObj != null)
        {
            MiniGames[selectedMiniGame].MiniGameObj.SetActive(true);

            // The shopping game starts its own BGM through its ShoppingGame component.
            if(type == MiniGameType.BuyThing)
            {
                MiniGames[selectedMiniGame].MiniGameObj.GetComponent<ShoppingGame>().PlayBGM();
            }
        }
        else
        {
            MiniGameEvent(type, true);
        }
    }

    /// <summary>
    /// Mirrors OpenGame with the same two-second fade, and checks AreaController.Instance before
    /// each use of it. Pause is re-enabled unconditionally, whatever AllowPause was during play.
    /// </summary>
    private IEnumerator CloseGame(int score, int trainingPoint)
    {
        if(AreaController.Instance)
            AreaController.Instance.ScreenFader.FadeToBlack(1f);
        yield return new WaitForSeconds(1f);
        if (AreaController.Instance)
            AreaController.Instance.ScreenFader.FadeToClear(1f);
        yield return new WaitForSeconds(1f);

        if (MiniGames[selectedMiniGame].MiniGameObj != null)
        {
            MiniGames[selectedMiniGame].MiniGameObj.SetActive(false);
        }
        else
        {
            MiniGameEvent(selectedMiniGame, false);
        }

        // Restores the BGM captured during OpenGame before the area comes back.
        WwiseManager.Instance.PlayBG(lastBgm);

        if (MiniGames[selectedMiniGame].DisableCurrentArea && AreaController.Instance)
        {
            AreaController.Instance.CurrPrefab.SetActive(true);
            AreaController.Instance.CurrPlayer.SetActive(true);
        }

        if (AreaController.Instance)
        {
            AreaController.Instance.DisableZoomOut = false;
        }

        ShowResult(score, trainingPoint);
        EventManager.Instance.TriggerEvent(new SetEnablePauseEvent(true));

        StartCoroutine(WaitToHideDialogueMark());
    }

    /// <summary>
    /// Hides the dialogue mark a frame later so it lands after the result display.
    /// </summary>
    private IEnumerator WaitToHideDialogueMark()
    {
        yield return null;
        PopUpUI.CallDialogueMarkPopUp(null, false, false);
    }

    /// <summary>
    /// The status flag is set true while the result panel is up, and cleared again by WaitToExit.
    /// </summary>
    private void ShowResult(int score, int trainingPoint)
    {
        GlobalGameStatus.Instance.StateStatus[4] = true;
        Result.SetResult(score, trainingPoint, MiniGames[selectedMiniGame]);
    }

    /// <summary>
    /// Returns control after the result. One frame later it clears the flag, shows the dialogue
    /// mark and moves the player from Sequence back to Normal control.
    /// </summary>
    public void BackToNormal()
    {
        StartCoroutine(WaitToExit());
    }
    private IEnumerator WaitToExit()
    {
        yield return null;
        GlobalGameStatus.Instance.StateStatus[4] = false;
        PopUpUI.CallDialogueMarkPopUp(null, true, false);
        AreaController.Instance.CurrPlayer.GetComponent<PlayerController>().ControllerState = PlayerController.PlayerControllerState.Normal;
    }
}
