// The world scene's minigame part, built from the game's classes as the scene wires them: the minigame menu (the
// leaderboard menu, the result and high-score panels, the trade-point reward shop) with the shopping game it starts,
// the tournament and skirmish menus with their controllers, the arena master ("Munerator") that the tournament talks
// through, and the arena room (its own area) with the tournament's board, where two NPCs duel and where tournament
// battles and skirmishes return. WorldScene.Build calls Build with the map tables before the area controller wakes.
using Calberix.database;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the world scene's minigame objects and the arena room out of plain GameObjects and
/// components, and publishes the main controllers through the static properties. Build first
/// registers the arena as its own area with one room and registers the test bear encounter. It then
/// builds the minigame menu, the tournament UI and the skirmish UI under one canvas. After that it
/// registers the Munerator object, supplies a speech balloon to the pop-up GUI if it has none, and
/// adds the optional start-up drivers. Each builder follows the same pattern: it creates its root
/// inactive, adds and wires the components, and activates the root last.
/// </summary>
public static class MiniGames
{
    /// <summary>
    /// Set once by Build from MenuObjects; null until Build has run.
    /// </summary>
    public static MiniGameMenu Menu { get; private set; }
    /// <summary>
    /// Created inside MenuObjects rather than by Build directly, because the shopping game sits
    /// under the menu's root.
    /// </summary>
    public static ShoppingGame Shopping { get; private set; }
    public static TournamentController Tournament { get; private set; }
    public static SkirmishController Skirmish { get; private set; }
    /// <summary>The arena room's board that opens the tournament menu.</summary>
    public const string TournamentBoard = "TournamentBoard";

    /// <summary>The shopping game's grid templates by name: the one to follow, two strangers and the BauBau.</summary>
    public const string Mother = "Mother", Merchant = "Merchant", Guard = "Guard", BauBau = "BauBau";
    /// <summary>The shopping game's answer arrows in its input order (Forward, Left, Backward, Right).</summary>
    static readonly string[] Arrows = { "Up", "Left", "Down", "Right" };

    /// <summary>The shopping game's settings as its scene sets them.</summary>
    public const int ShoppingLives = 3, ShoppingRounds = 2;
    /// <summary>
    /// Each value goes unchanged to the ShoppingGame field set beside it in ShoppingGameObject:
    /// RoundTime, SubRoundTimeDefault, SubRoundTimeModifier, MinSubRoundTime and InputTimeout.
    /// </summary>
    public const float ShoppingRoundTime = 1f, ShoppingShowTime = 2f, ShoppingShowTimeStep = 0.5f, ShoppingMinShowTime = 1f, ShoppingAnswerTime = 3f;

    public static void Build(GameData.MapTables map)
    {
        // AddArea returns the area entry, and AddRoom files the arena room under it; the room's
        // object is registered separately under the same area name and type.
        var arena = GameData.AddArea(map, GameData.ArenaArea, AreaTest.AreaTypes.City);
        GameData.AddRoom(map, arena, GameData.ArenaRoom);
        Rooms.Register(GameData.ArenaArea, AreaTest.AreaTypes.City, ArenaRoom());
        // Registers the TestBear monster under the "encounter/" path, next to the arena that
        // returns to it.
        Resources.Register("encounter/" + GameData.TestBear, BattleArena.Monster(GameData.TestBear));

        var canvas = Game.UI("MiniGameCanvas", null);
        // The canvas stays inactive while the three UIs are wired, so none of their components
        // wakes before its references are set.
        canvas.SetActive(false);
        canvas.AddComponent<Canvas>();
        Menu = MenuObjects(canvas.transform);
        Tournament = TournamentObjects(canvas.transform);
        Skirmish = SkirmishObjects(canvas.transform);
        // Activating the canvas wakes every component built under it at once, now that all of
        // their fields are filled.
        canvas.SetActive(true);

        var munerator = new GameObject("Munerator");
        // Registered by name, so code that looks up "Munerator" in GlobalGameStatus finds this
        // object as the tournament's speaker.
        GlobalGameStatus.Instance.RegisteredObject["Munerator"] = munerator;
        var popUps = Object.FindObjectOfType<CalberixPopUpGUI>();
        // Builds a balloon only when the pop-up GUI has none, so an existing one is kept.
        if (Game.Get<GameObject>(popUps, "DialoguePopUpObj") == null)
            Game.Set(popUps, "DialoguePopUpObj", Balloon());
        // StartGame keeps its default of -1 unless the host option sets it; any value of 0 or more
        // attaches the start-up driver to the canvas.
        if (StartGame >= 0)
            canvas.AddComponent<PlayAtStart>();
        if (MinigamePlayer.PlayAtStart)
            new GameObject("MinigamePlayer").AddComponent<MinigamePlayer>();
        if (ArenaDemo.PlayAtStart)
            new GameObject("ArenaDemo").AddComponent<ArenaDemo>();
    }

    /// <summary>The host's --minigame option: the minigame (MiniGameType number) whose host the leader talks to once the world has started.</summary>
    public static int StartGame = -1;

    /// <summary>
    /// Once the player is in control, the game's teleport takes the party to the arena room; the leader walks up to the
    /// host of the game (Minigames.Host) till his reach is in the host's talk reach (the physics sends the trigger), talks
    /// to him with Confirm (Return) and answers Yes with Confirm: the host's dialogue starts the game. Prints the scores
    /// and the result.
    /// </summary>
    class PlayAtStart : MonoBehaviour
    {
        System.Collections.IEnumerator Start()
        {
            // Logging only: every score update and every game end is printed. The TrainingPoint
            // fact may not exist yet, and then 0 is printed.
            EventManager.Instance.AddListener<ScoreCountEvent>(e => System.Console.WriteLine("[host] minigame score " + e.Score));
            EventManager.Instance.AddListener<CloseMiniGameScoreEvent>(e => System.Console.WriteLine("[host] minigame " + e.type + " ended with " + e.score +
                "; trade points now (the game's added): " + (PartyManager.Instance.WorldInfo.GetFact("TrainingPoint") != null ? PartyManager.Instance.WorldInfo.GetFact("TrainingPoint").Value : 0)));
            yield return new WaitUntil(Game.InControl);
            // The destination is "room,portal", the same form the tournament and skirmish
            // controllers use for EndBattleDest.
            CalberixSharedEvents.Teleport(GameData.ArenaRoom + "," + GameData.ArenaPortal);
            // Both conditions are needed: the room name changes before control comes back after
            // the teleport.
            yield return new WaitUntil(() => AreaController.Instance.CurrSubAreaData.prefabName == GameData.ArenaRoom && Game.InControl());
            var host = Minigames.Host((MiniGameType)StartGame).transform;
            // The target lies half the talk trigger's depth plus 0.3 short of the host along world
            // -z, not along the host's facing. For example, a trigger of depth 2 puts the leader
            // 1.3 units from the host.
            yield return Explore.WalkTo(host.position - (host.Find("TalkTrigger").GetComponent<BoxCollider>().size.z / 2f + 0.3f) * Vector3.forward);
            System.Console.WriteLine("[host] the leader walks to " + AreaController.Instance.CurrPlayer.transform.position + " before " + host.name + ": Confirm (Return)");
            // The first Confirm starts the talk; the choice list appears only after the dialogue
            // text.
            yield return BattleDemo.Press("Confirm");
            var dialogue = Object.FindObjectOfType<CalberixDialogueGUI>();
            GameObject focus = null;
            // Waits until the UI focus lands on a DialogueChoice, meaning the question's answers
            // are shown. The lambda also stores that object in focus for the log line.
            yield return new WaitUntil(() => (focus = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject) != null && focus.GetComponent<Calberix.UI.DialogueChoice>() != null);
            System.Console.WriteLine("[host] " + dialogue.NameText.text + ": \"" + dialogue.DialogueText.text + "\" Confirm on \"" + focus.GetComponentInChildren<Text>().text + "\"");
            // The second Confirm answers with whatever choice holds the focus when the list opens.
            yield return BattleDemo.Press("Confirm");
        }
    }

    /// <summary>
    /// The pop-up GUI's speech balloon (the Munerator talks through it between tournament rounds), on its own canvas
    /// over the speaker: the balloon, its arrow, the text and the speaker's name, the shout and telepathy frames.
    /// </summary>
    static GameObject Balloon()
    {
        // The root is kept inactive while its parts are assigned to the DialoguePopUp.
        var root = Game.UI("DialoguePopUp", null);
        root.SetActive(false);
        root.AddComponent<Canvas>();
        root.AddComponent<CanvasScaler>();
        // The DialoguePopUp sits on the canvas root, while all of its visible parts are children
        // of the "Balloon" body.
        var balloon = root.AddComponent<DialoguePopUp>();
        var body = Game.UI("Balloon", root.transform);
        balloon.RootObj = (RectTransform)body.transform;
        balloon.BalloonImage = body.AddComponent<Image>();
        balloon.Arrow = (RectTransform)Game.UI("Arrow", body.transform).transform;
        balloon.DialogueText = Game.UI("Text", body.transform).AddComponent<TMPro.TextMeshProUGUI>();
        balloon.NameText = Game.UI("Name", body.transform).AddComponent<TMPro.TextMeshProUGUI>();
        balloon.AddShoutPanel = Game.UI("Shout", body.transform);
        balloon.AddTelepathyPanel = Game.UI("Telepathy", body.transform);
        Engine.MakePrefab(root).SetActive(true);
        return root;
    }

    // ---- minigame menu ----

    static MiniGameMenu MenuObjects(Transform canvas)
    {
        var root = Game.UI("MiniGameMenu", canvas);
        root.SetActive(false);
        var menu = root.AddComponent<MiniGameMenu>();

        // The info panel is built first because the menu's Menu field, the Result panel and the
        // title and preview all depend on it.
        var info = Info(root.transform, menu);
        Game.Set(menu, "Info", info);
        // The leaderboard menu that a dialogue opens is the high-score panel, with the game's title and picture: its
        // end button hides it.
        Game.Set(menu, "Menu", info.gameObject);
        // Title takes an array; here it holds a single label, placed on the info panel.
        Game.Set(menu, "Title", new[] { Game.Label("Title", info.transform) });
        Game.Set(menu, "GamePreview", Game.UI("Preview", info.transform).AddComponent<Image>());
        // The result panel gets the info panel, so its ToHighscore button can lead on to the high
        // scores.
        Game.Set(menu, "Result", Result(root.transform, info));
        Game.Set(menu, "TradeRewardMenu", TradeRewards(root.transform));

        Shopping = ShoppingGameObject(root.transform);
        // The menu knows only one game, BuyThing, which shows the shopping game and has
        // DisableCurrentArea set.
        Game.Set(menu, "MiniGameObjects", new[]
        {
            new MiniGameMenu.MiniGameObject
            {
                MiniGameType = MiniGameType.BuyThing, MiniGameObj = Shopping.gameObject, DisableCurrentArea = true,
                Description = "L_ShoppingGameInfo", TrainingPointScore = GameData.TrainingPointScore
            }
        });
        Minigames.Join(menu);
        root.SetActive(true);
        return menu;
    }

    /// <summary>The high-score panel: the game's description, six rows (five rivals and the player) and its end button.</summary>
    static MiniGameInfo Info(Transform parent, MiniGameMenu menu)
    {
        // The panel is built inactive and is shown only by the menu.
        var go = Game.UI("Info", parent);
        go.SetActive(false);
        var info = go.AddComponent<MiniGameInfo>();
        Game.Set(info, "Description", Game.Label("Description", go.transform));
        var rows = Game.UI("Rows", go.transform).transform;
        // There is one row per rival score plus one for the player; five rival scores give six
        // rows.
        var items = new MiniGameLeaderboardItem[GameData.ShoppingRivalScores.Length + 1];
        for (int i = 0; i < items.Length; i++)
        {
            var row = Game.UI("Row" + i, rows);
            items[i] = row.AddComponent<MiniGameLeaderboardItem>();
            Game.Set(items[i], "Rank", Game.Label("Rank", row.transform));
            Game.Set(items[i], "Name", Game.Label("Name", row.transform));
            Game.Set(items[i], "Score", Game.Label("Score", row.transform));
        }
        Game.Set(info, "Leaderboards", items);

        // MiniGameEnd sits on the same object as the info panel, and its end button calls its
        // CloseBtn.
        var end = go.AddComponent<MiniGameEnd>();
        var panel = Game.UI("Panel", go.transform);
        Game.Set(end, "Menu", menu);
        Game.Set(end, "EndButton", Game.Button("EndButton", panel.transform, end.CloseBtn));
        Game.Set(end, "QuestionId", "L_MiniGamePlayAgain");
        Game.Set(end, "ShakeDuration", 0.3f);
        Game.Set(end, "ShakeStrength", 5f);
        Game.Set(end, "AfterShakeTime", 0.2f);
        Game.Set(end, "Panel", panel);
        Game.Set(end, "Stempel", Game.UI("Stempel", panel.transform));
        return info;
    }

    /// <summary>
    /// Builds the score panel shown after a game: the score and trade-point labels, and a button
    /// whose Openhighscore leads to the info panel passed in.
    /// </summary>
    static MiniGameResult Result(Transform parent, MiniGameInfo info)
    {
        var go = Game.UI("Result", parent);
        go.SetActive(false);
        var result = go.AddComponent<MiniGameResult>();
        var panel = Game.UI("Panel", go.transform);
        Game.Set(result, "ScoreText", Game.Label("Score", panel.transform));
        Game.Set(result, "TrainingPointText", Game.Label("TrainingPoint", panel.transform));
        Game.Set(result, "ToHighscoreButton", Game.Button("ToHighscore", panel.transform, result.Openhighscore));
        Game.Set(result, "info", info);
        // These are the same shake and timing values that MiniGameEnd gets in Info.
        Game.Set(result, "ShakeDuration", 0.3f);
        Game.Set(result, "ShakeStrength", 5f);
        Game.Set(result, "AfterShakeTime", 0.2f);
        Game.Set(result, "Panel", panel);
        Game.Set(result, "Stempel", Game.UI("Stempel", panel.transform));
        return result;
    }

    /// <summary>The trade-point shop: one row per reward (icon, name, price, weight, a sold-out mark) and a close button.</summary>
    static GameObject TradeRewards(Transform parent)
    {
        var go = Game.UI("TradeReward", parent);
        go.SetActive(false);
        var rewards = go.AddComponent<MiniGameRewardMenu>();

        // The reward row is made unparented and inactive. ButtonPrefab comes from MakePrefab(row),
        // and the row itself is also handed over as Template.
        var row = Game.UI("RewardRow", null);
        row.SetActive(false);
        row.AddComponent<Image>();
        var button = row.AddComponent<Button>();
        var item = row.AddComponent<MiniGameRewardItem>();
        Game.Set(item, "Icon", Game.UI("Icon", row.transform).AddComponent<Image>());
        Game.Set(item, "ItemName", Game.Label("Name", row.transform));
        Game.Set(item, "Price", Game.Label("Price", row.transform));
        Game.Set(item, "Weight", Game.Label("Weight", row.transform));
        Game.Set(item, "SoldOut", Game.UI("SoldOut", row.transform));
        // Cancel on a row calls the item's BackToDialogue.
        SavedEntry.On(row, SavedEntry.Kind.Cancel, item, "BackToDialogue", false);
        rewards.ButtonPrefab = Engine.MakePrefab(row).GetComponent<Button>();
        rewards.ButtonParent = Game.UI("List", go.transform).transform;
        Game.Set(rewards, "Template", row);
        Game.Set(rewards, "TradePointQuestionId", "L_TradePointQuestion");
        Game.Set(rewards, "FailMessageId", "L_TradePointFail");
        Game.Set(rewards, "WeightText", Game.Label("Weight", go.transform));
        Game.Set(rewards, "TradePointText", Game.Label("TradePoint", go.transform));
        // The close button calls the reward menu's Close.
        Game.Button("Close", go.transform, rewards.Close);
        return go;
    }

    // ---- shopping game ----

    static ShoppingGame ShoppingGameObject(Transform parent)
    {
        var go = Game.UI("ShoppingGame", parent);
        go.SetActive(false);
        var game = go.AddComponent<ShoppingGame>();

        // The answer timer's bar starts hidden.
        var timer = Game.Add<ShoppingGameInputTimer>(go, "InputTimer");
        var timerBar = Game.UI("Timer", timer.transform);
        Game.Set(timer, "Timer", timerBar);
        Game.Set(timer, "TimerImage", timerBar.AddComponent<Image>());
        timerBar.SetActive(false);
        Game.Set(game, "InputTimer", timer);

        var live2D = Game.Add<ShoppingGameLive2d>(go, "Finn");
        Game.Set(live2D, "live2D", live2D.gameObject.AddComponent<LAppModelProxy>());
        Game.Set(game, "Live2D", live2D);
        Game.Set(game, "Live2dPath", new[] { "Live2D/Finn" });

        var show = Game.Add<ShoppingGameShowImage>(go, "ShowImage");
        Game.Set(show, "Duration", 0.3f);
        // Each grid holds two character images: index i is grid i's ordinary character and i + 4
        // is its BauBau one. Grid 2, for example, uses slots 2 and 6.
        var characters = new Image[8];
        var items = new Image[4];
        var grids = new GameObject[4];
        var inside = new Transform[4];
        var outside = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            grids[i] = Game.UI("Grid" + i, show.transform);
            items[i] = Game.UI("Item", grids[i].transform).AddComponent<Image>();
            characters[i] = Game.UI("Character", grids[i].transform).AddComponent<Image>();
            characters[i + 4] = Game.UI("CharacterBauBau", grids[i].transform).AddComponent<Image>();
            inside[i] = Game.UI("Inside" + i, show.transform).transform;
            // Inside slots sit 200 apart along x, and outside slots sit 1000 above them. Every
            // grid starts at its outside slot, so grid 3 begins at (600, 1000, 0).
            inside[i].localPosition = new Vector3(200f * i, 0f, 0f);
            outside[i] = Game.UI("Outside" + i, show.transform).transform;
            outside[i].localPosition = new Vector3(200f * i, 1000f, 0f);
            grids[i].transform.localPosition = outside[i].localPosition;
        }
        Game.Set(show, "CharacterImages", characters);
        Game.Set(show, "ItemImages", items);
        Game.Set(show, "Grids", grids);
        Game.Set(show, "inside", inside);
        Game.Set(show, "outside", outside);
        Game.Set(game, "ShowImage", show);

        // The items' pictures, which the game's data would hold: each consumable's blank icon is named by its item.
        foreach (var item in CalberixBackend.Instance.ItemData.Values)
            if (item is Consumable && item.Icon != null && item.Icon.name == "")
                item.Icon.name = item._ID;

        // The answer panel: the pictures on its arrows (the directions in ShoppingGame's order), named by them.
        var panel = Game.Add<ShoppingGameInputPanel>(go, "InputPanel");
        var inputs = Game.UI("Inputs", panel.transform);
        var combo = Game.UI("Combo", panel.transform);
        Game.Set(panel, "ComboSmallScale", 0.8f);
        Game.Set(panel, "ShakeStrength", 5f);
        Game.Set(panel, "ShakeTime", 0.2f);
        Game.Set(panel, "ComboText", Game.Label("ComboText", combo.transform));
        Game.Set(panel, "ShowComboDuration", 0.5f);
        Game.Set(panel, "Combo", combo);
        Game.Set(panel, "ComboDuration", 0.2f);
        Game.Set(panel, "InputPanel", inputs);
        Game.Set(panel, "TimeoutParticle", Game.Add<ParticleSystem>(panel.gameObject, "TimeoutParticle"));
        var win = new ParticleSystem[4];
        var lose = new ParticleSystem[4];
        var images = new Image[4];
        for (int i = 0; i < 4; i++)
        {
            // The images follow the order of Arrows, so images[i] and its Win and Lose particles
            // belong to direction i.
            images[i] = Game.UI(Arrows[i], inputs.transform).AddComponent<Image>();
            win[i] = Game.Add<ParticleSystem>(images[i].gameObject, "Win");
            lose[i] = Game.Add<ParticleSystem>(images[i].gameObject, "Lose");
        }
        Game.Set(panel, "WinParticles", win);
        Game.Set(panel, "LoseParticles", lose);
        var health = Game.UI("HealthBar", panel.transform).AddComponent<Image>();
        // The health bar starts full.
        health.fillAmount = 1f;
        Game.Set(panel, "HealthBar", health);
        inputs.SetActive(false);
        Game.Set(game, "InputPanel", panel);
        Game.Set(game, "InputImages", images);

        Game.Set(game, "ShoppingBGM", WwiseManager.BGM.ShoppingGame_bgm);
        Game.Set(game, "CorrectAnswer", WwiseManager.MinigameFX.Shopping_Answer_Correct);
        Game.Set(game, "WrongAnswer", WwiseManager.MinigameFX.Shopping_Answer_Wrong);
        Game.Set(game, "TimeoutSFX", WwiseManager.MinigameFX.Shopping_Timeout);
        Game.Set(game, "DontListenToBauBauId", "L_ShoppingBauBau");
        Game.Set(game, "YouLoseId", "L_ShoppingLose");
        Game.Set(game, "TimeoutId", "L_ShoppingTimeout");
        Game.Set(game, "DefaultLive", ShoppingLives);
        Game.Set(game, "TotalRound", ShoppingRounds);
        // Round 0 flashes one sub-round, round 1 two.
        Game.Set(game, "SubRoundValue", new System.Collections.Generic.List<Vector2Integer>
        {
            new Vector2Integer { x = 1, y = 1 }, new Vector2Integer { x = 2, y = 2 }
        });
        Game.Set(game, "RoundTime", ShoppingRoundTime);
        Game.Set(game, "SubRoundTimeDefault", ShoppingShowTime);
        Game.Set(game, "SubRoundTimeModifier", ShoppingShowTimeStep);
        Game.Set(game, "MinSubRoundTime", ShoppingMinShowTime);
        Game.Set(game, "InputTimeout", ShoppingAnswerTime);
        // There are four templates, and only Mother is marked True; the Merchant and the Guard are
        // False, and the BauBau has its own state.
        Game.Set(game, "GridTemplate", new System.Collections.Generic.List<ShoppingGame.Grid>
        {
            Template(Mother, ShoppingGame.GridState.True),
            Template(Merchant, ShoppingGame.GridState.False),
            Template(Guard, ShoppingGame.GridState.False),
            Template(BauBau, ShoppingGame.GridState.BauBau),
        });
        return game;
    }

    /// <summary>
    /// The icon is a new Sprite that carries only the template's name, like the item icons renamed
    /// above.
    /// </summary>
    static ShoppingGame.Grid Template(string name, ShoppingGame.GridState state)
    {
        var icon = new Sprite();
        icon.name = name;
        return new ShoppingGame.Grid { Name = name, State = state, CharacterIcon = icon };
    }

    // ---- tournament and skirmish ----

    static TournamentController TournamentObjects(Transform canvas)
    {
        var go = Game.UI("Tournament", canvas);
        go.SetActive(false);
        var holder = Game.UI("TournamentUI", go.transform);
        var list = Game.Add<GenerateTournamentList>(holder, "List");

        // The row template is unparented and inactive; the list's ButtonPrefab is made from it.
        var row = Game.UI("TournamentRow", null);
        row.SetActive(false);
        row.AddComponent<Image>();
        var button = row.AddComponent<Button>();
        var data = row.AddComponent<TournamentData>();
        data.NameText = Game.Label("Name", row.transform);
        data.IsComplete = Game.UI("Complete", row.transform).AddComponent<Image>();
        // Clicking a row calls its TournamentData.StartTournament, and Cancel on it calls
        // CloseTournament.
        PersistentCall.On(button, data, "StartTournament");
        SavedEntry.On(row, SavedEntry.Kind.Cancel, data, "CloseTournament", false);
        list.ButtonPrefab = Engine.MakePrefab(row).GetComponent<Button>();
        // List rows are placed directly under the list object.
        list.ButtonParent = list.transform;

        var inspect = Game.Add<InspectTournament>(holder, "Inspect");
        inspect.Holder = Game.UI("Details", inspect.transform);
        inspect.NameText = Game.Label("Name", inspect.Holder.transform);
        inspect.HighlightImage = Game.UI("Highlight", inspect.Holder.transform).AddComponent<Image>();
        inspect.RoundAmountText = Game.Label("Rounds", inspect.Holder.transform);
        inspect.DescriptionText = Game.Label("Description", inspect.Holder.transform);
        inspect.MoneyRewardText = Game.Label("Money", inspect.Holder.transform);

        var controller = go.AddComponent<TournamentController>();
        controller.TournamentUIHolder = holder;
        controller.RewardUIHolder = Game.UI("TournamentReward", go.transform);
        controller.TournamentGenerator = list;
        // After a tournament battle the party returns to the arena room's portal.
        controller.EndBattleDest = GameData.ArenaRoom + "," + GameData.ArenaPortal;
        // A win ends in the Munerator's win dialogue, taken from GameData.MuneratorWin as text; a
        // loss has an empty dialogue.
        controller.EndWinDialogue = GameData.MuneratorWin.ToString();
        controller.EndLoseDialogue = string.Empty;
        // The encounter preview holds a CameraRig with the PreviewCamera, plus the Target and
        // PlaneShadow points, all under the tournament root.
        var preview = new GameObject("EncounterPreview");
        preview.transform.SetParent(go.transform, false);
        controller.EncounterPreview = preview;
        var rig = new GameObject("CameraRig");
        rig.transform.SetParent(preview.transform, false);
        var camera = new GameObject("PreviewCamera");
        camera.transform.SetParent(rig.transform, false);
        camera.AddComponent<Camera>();
        controller.Camera = camera.transform;
        controller.PosTargetEncounter = new GameObject("Target").transform;
        controller.PosTargetEncounter.SetParent(preview.transform, false);
        controller.PlaneShadow = new GameObject("PlaneShadow").transform;
        controller.PlaneShadow.SetParent(preview.transform, false);
        go.SetActive(true);
        return controller;
    }

    /// <summary>
    /// Built the same way as the tournament: a row template whose button calls StartSkirmish and
    /// whose Cancel calls CloseSkirmishMenu, a details display, and a controller.
    /// </summary>
    static SkirmishController SkirmishObjects(Transform canvas)
    {
        var go = Game.UI("Skirmish", canvas);
        go.SetActive(false);
        var ui = Game.UI("SkirmishUI", go.transform);
        var list = Game.Add<SkirmishListGenerator>(ui, "List");

        var row = Game.UI("SkirmishRow", null);
        row.SetActive(false);
        row.AddComponent<Image>();
        var button = row.AddComponent<Button>();
        var data = row.AddComponent<SkirmishData>();
        data.NameText = Game.Label("Name", row.transform);
        data.IsComplete = Game.UI("Complete", row.transform).AddComponent<Image>();
        PersistentCall.On(button, data, "StartSkirmish");
        SavedEntry.On(row, SavedEntry.Kind.Cancel, data, "CloseSkirmishMenu", false);
        list.ButtonPrefab = Engine.MakePrefab(row).GetComponent<Button>();
        list.ButtonParent = list.transform;

        var display = Game.Add<SkirmishUIDisplay>(ui, "Display");
        display.DetailPanel = Game.UI("Details", display.transform);
        display.SkirmishName = Game.Label("Name", display.DetailPanel.transform);
        display.Location = Game.Label("Location", display.DetailPanel.transform);
        display.ObjectiveText = Game.Label("Objective", display.DetailPanel.transform);
        display.Description = Game.Label("Description", display.DetailPanel.transform);
        display.MoneyReward = Game.Label("Money", display.DetailPanel.transform);

        var controller = go.AddComponent<SkirmishController>();
        controller.SkirmishUI = ui;
        controller.RewardUI = Game.UI("SkirmishReward", go.transform);
        controller.ListGenerator = list;
        // Skirmish battles also return to the arena portal, and both of their end dialogues are
        // empty.
        controller.EndBattleDest = GameData.ArenaRoom + "," + GameData.ArenaPortal;
        controller.EndWinDialogue = string.Empty;
        controller.EndLoseDialogue = string.Empty;
        go.SetActive(true);
        return controller;
    }

    // ---- the arena room ----

    /// <summary>
    /// The arena's back room: its trainer portal, the tournament's board, and two NPC fencers duelling, each with its
    /// animated model (FencerClips plays its clips' events).
    /// </summary>
    static GameObject ArenaRoom()
    {
        // The room stays inactive because it is only registered with Rooms as a prefab, not placed
        // in the scene.
        var room = new GameObject(GameData.ArenaRoom);
        room.SetActive(false);
        var cameraObject = new GameObject("Camera");
        cameraObject.transform.SetParent(room.transform, false);
        cameraObject.AddComponent<Camera>();
        var portal = new GameObject(GameData.ArenaPortal);
        portal.transform.SetParent(room.transform, false);
        // The portal sits 8 units behind the room's origin, and its trigger collider is what
        // PortalTrigger reacts to.
        portal.transform.localPosition = new Vector3(0f, 0f, -8f);
        portal.AddComponent<BoxCollider>().isTrigger = true;
        portal.AddComponent<PortalTrigger>();

        // The tournament's board: at it, the player's interact opens the tournament menu.
        var board = new GameObject(TournamentBoard);
        board.transform.SetParent(room.transform, false);
        board.transform.localPosition = new Vector3(-3f, 0f, 3f);
        board.AddComponent<BoxCollider>().isTrigger = true;
        // nameof keeps Menu equal to the TournamentUIEvent type's name, which ArenaBoard.Open
        // looks up at run time.
        board.AddComponent<ArenaBoard>().Menu = nameof(TournamentUIEvent);

        var duel = new GameObject("Duel");
        duel.transform.SetParent(room.transform, false);
        var controller = duel.AddComponent<DuelController>();
        // The two fighters stand 2 units apart, at -1 and +1 on x, under the DuelController.
        controller.Fighter1 = Fighter("Fighter1", duel.transform, new Vector3(-1f, 0f, 0f));
        controller.Fighter2 = Fighter("Fighter2", duel.transform, new Vector3(1f, 0f, 0f));
        // The war board, the minigame hosts and the scorekeeper are added to the room before it
        // becomes a prefab.
        WarBoard.Arena(room);
        Minigames.Hosts(room.transform);
        Story.Talker(room.transform, GameData.Scorekeeper, new Vector3(0f, 0f, -4f), GameData.ScorekeeperTalk);
        return Engine.MakePrefab(room);
    }

    /// <summary>
    /// Each fighter is an empty root at the given position with a Model child that carries the
    /// Animator and FencerClips.
    /// </summary>
    static GameObject Fighter(string name, Transform parent, Vector3 position)
    {
        var fighter = new GameObject(name);
        fighter.transform.SetParent(parent, false);
        fighter.transform.localPosition = position;
        var model = new GameObject("Model");
        model.transform.SetParent(fighter.transform, false);
        model.AddComponent<Animator>();
        model.AddComponent<FencerClips>();
        return fighter;
    }
}

/// <summary>
/// A board of the arena, as its scene object does it: while the leader's reach is at it, the player's interact
/// (Confirm) opens the board's menu by raising the UI event (named by Menu, opened with true) that the menu's
/// controller listens to.
/// </summary>
public class ArenaBoard : MonoBehaviour
{
    /// <summary>
    /// The name of a GameEvent type, in the same assembly as GameEvent, whose constructor takes a
    /// single bool.
    /// </summary>
    public string Menu;

    void OnTriggerEnter(Collider other)
    {
        // Only colliders tagged Interaction count. The HasListener check keeps a second entry from
        // subscribing Open twice.
        if (other.tag == "Interaction" && !EventManager.Instance.HasListener<Interact>(Open))
            EventManager.Instance.AddListener<Interact>(Open);
    }

    void OnTriggerExit(Collider other)
    {
        // Leaving the trigger drops the listener, so Interact elsewhere no longer opens this menu.
        if (other.tag == "Interaction")
            EventManager.Instance.RemoveListener<Interact>(Open);
    }

    void OnDisable()
    {
        // EventManager.Instance may already be gone during teardown, so it is checked before the
        // listener is removed.
        if (EventManager.Instance)
            EventManager.Instance.RemoveListener<Interact>(Open);
    }

    void Open(Interact e)
    {
        // Looks up Menu as a type in GameEvent's assembly, builds it with the argument true, and
        // raises it as a GameEvent.
        EventManager.Instance.TriggerEvent((GameEvent)System.Activator.CreateInstance(typeof(GameEvent).Assembly.GetType(Menu), new object[] { true }));
    }
}
