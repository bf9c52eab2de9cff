// The story's part of the world scene, built from the game's own classes as the scene file and its prefabs would
// hold them: the dialogue window, the treasure window, the party leader's interaction reach, the pop-up prefabs
// for tutorials and the talk mark, the start room's people and things (Finn, a chest, the gate, a sign, the well, the story
// trigger), the start area's rules and music, and the story's cutscenes (a video and a Flux sequence). WorldScene
// calls Build once its own objects stand.
using System;
using System.Reflection;
using Calberix.database;
using Calberix.UI;
using Flux;
using RenderHeads.Media.AVProVideo;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Story
{
    public const string FinnName = "Finn";
    public const string ChestName = "Chest";
    public const string GateName = "Gate";
    public const string SignName = "Sign";
    public const string WellName = "Well";
    public const string StoryTriggerName = "FinnArrivesTrigger";
    public const float VideoLength = 5f;
    /// <summary>How long the tutorial parchment's page-turn clip lasts.</summary>
    public const float PageTurnLength = 0.3f;
    public static readonly Vector3 FinnPosition = new Vector3(3f, 0f, 0f);

    /// <summary>The host's --talk option: once the world has started, the leader talks to Finn (twice, answering Yes).</summary>
    public static bool TalkAtStart;
    /// <summary>The --story option: once the world has started, the leader steps into the story trigger (StepIntoStory).</summary>
    public static bool TriggerAtStart;

    public static void Build()
    {
        if (TalkAtStart)
            new GameObject("TalkAtStart").AddComponent<TalkToFinn>();
        if (TriggerAtStart)
            new GameObject("StoryAtStart").AddComponent<StepIntoStory>();
        var canvas = GameObject.Find("WorldCanvas").transform;
        DialogueWindow(canvas);
        TreasureWindow(canvas);
        Interaction(GameObject.FindWithTag("PartyLeader"));
        PopUpPrefabs();
        StartRoom();
        StartAreaRulesAndMusic();
        RegisterCutscenes();
        JoinAndEndingPeople();
    }

    // ---- world canvas ----

    static CalberixDialogueGUI DialogueWindow(Transform canvas)
    {
        var root = Game.UI("DialogueGUI", canvas);
        root.SetActive(false);
        var gui = root.AddComponent<CalberixDialogueGUI>();
        var window = Game.UI("DialogueWindow", root.transform);
        gui.DialogueWindow = window;
        gui.NameText = Game.Label("Name", window.transform);
        gui.DialogueText = Game.Label("Text", window.transform);
        gui.Portrait = Game.UI("Portrait", window.transform).AddComponent<Image>();
        gui.ChoiceParent = Game.UI("Choices", window.transform).transform;
        var choice = Game.Button("Choice", null);
        choice.gameObject.SetActive(false);
        choice.gameObject.AddComponent<DialogueChoice>();
        Game.Label("Text", choice.transform);
        gui.ChoiceButtonPrefab = Game.Prefab(choice.gameObject).GetComponent<DialogueChoice>();
        window.SetActive(false);
        root.SetActive(true);
        return gui;
    }

    static TreasureChestUIController TreasureWindow(Transform canvas)
    {
        var ui = Game.UI("TreasureChestUI", canvas);
        ui.SetActive(false);
        var controller = ui.AddComponent<TreasureChestUIController>();
        var root = Game.UI("Root", ui.transform);
        controller.Root = root;
        var list = Game.UI("List", root.transform);
        var generator = list.AddComponent<GenerateTreasureItems>();
        generator.Root = list;
        var item = Game.UI("TreasureItem", null);
        item.SetActive(false);
        var data = item.AddComponent<TreasureItemData>();
        data.TreasureName = Game.Label("Name", item.transform);
        data.TreasureAmount = Game.Label("Amount", item.transform);
        generator.TemplateObject = Game.Prefab(item);
        controller.Generator = generator;
        root.SetActive(false);
        ui.SetActive(true);
        return controller;
    }

    /// <summary>
    /// The leader's reach: what NPCs and signs feel as "Interaction"; it and the leader know the point the talk mark
    /// sits on.
    /// </summary>
    static void Interaction(GameObject leader)
    {
        var head = new GameObject("Head");
        head.transform.SetParent(leader.transform, false);
        head.transform.localPosition = new Vector3(0f, 2f, 0f);
        leader.AddComponent<DialogueHelperReference>().helper = head;
        var reach = new GameObject("Interaction") { tag = "Interaction" };
        reach.SetActive(false);
        reach.transform.SetParent(leader.transform, false);
        reach.AddComponent<BoxCollider>().isTrigger = true;
        reach.AddComponent<InteractionListener>();
        reach.AddComponent<DialogueHelperReference>().helper = head;
        reach.SetActive(true);
    }

    // ---- pop-ups ----

    /// <summary>The kept pop-up GUI's tutorial and talk-mark prefabs, and the selection mark module of the event system.</summary>
    static void PopUpPrefabs()
    {
        var gui = UnityEngine.Object.FindObjectOfType<CalberixPopUpGUI>();
        if (Game.Get<GameObject>(gui, "TutorialPopUpObj") == null)
            Game.Set(gui, "TutorialPopUpObj", TutorialPopUpPrefab());
        if (Game.Get<GameObject>(gui, "DialogueMarkPopUpObj") == null)
            Game.Set(gui, "DialogueMarkPopUpObj", DialogueMarkPrefab());
        if (SelectedGameObjectModule.current == null)
            EventSystem.current.gameObject.AddComponent<SelectedGameObjectModule>();
        Resources.Register("TutorialPrefab/" + GameData.TalkingTutorial, TutorialPages(GameData.TalkingTutorial, GameData.TalkingTutorialPages));
    }

    static GameObject TutorialPopUpPrefab()
    {
        var root = Game.UI("TutorialPopUp", null);
        root.SetActive(false);
        root.AddComponent<Animator>();
        root.AddComponent<CanvasGroup>();
        var popUp = root.AddComponent<TutorialPopUp>();
        popUp.StopTime = true;
        popUp.HighlightTime = 0.1f;
        popUp.ShiftSound = WwiseManager.UIFX.Confirm;
        popUp.PressedColor = Color.gray;
        popUp.NextTextButtonLanguageID = "Next";
        popUp.PreviousTextButtonLanguageID = "Previous";
        popUp.FinishTextButtonLanguageID = "Finish";
        popUp.TutorialTitle = Game.UI("Title", root.transform).AddComponent<TextMeshProUGUI>();
        popUp.TutorialCurrentPage = Game.UI("Page", root.transform).AddComponent<TextMeshProUGUI>();
        var parchment = Game.UI("Parchment", root.transform);
        popUp.ParchmentAnimator = parchment.AddComponent<Animator>();
        popUp.TutorialAnimator = parchment.AddComponent<TutorialAnimationListener>();
        var turn = parchment.AddComponent<TriggerClips>();
        turn.Animator = popUp.ParchmentAnimator;
        turn.Triggers = new[] { "Hide Right", "Hide Left" };
        turn.Length = PageTurnLength;
        turn.Function = "AnimationFinished";
        popUp.TutorialParent = Game.UI("Pages", parchment.transform);
        popUp.RightButton = PageButton("Right", root.transform);
        popUp.LeftButton = PageButton("Left", root.transform);
        popUp.ConfirmButton = popUp.RightButton;
        return Game.Prefab(root);
    }

    static Button PageButton(string name, Transform parent)
    {
        var button = Game.Button(name, parent);
        Game.UI("Text", button.transform).AddComponent<TextMeshProUGUI>();
        return button;
    }

    /// <summary>A tutorial's pages (TutorialPrefab/name): one child per page, each loading its title and text.</summary>
    static GameObject TutorialPages(string name, int pages)
    {
        var root = Game.UI(name, null);
        root.SetActive(false);
        for (int i = 1; i <= pages; i++)
        {
            var page = Game.UI("Page" + i, root.transform);
            var loader = page.AddComponent<TutorialTextLoader>();
            loader.TutorialTitle = name;
            loader.TutorialTextList = new[] { new TutorialTextLoader.Data { ID = name + "_" + i, UI = Game.Label("Text", page.transform) } };
        }
        return Game.Prefab(root);
    }

    static GameObject DialogueMarkPrefab()
    {
        var root = Game.UI("DialogueMarkPopUp", null);
        root.SetActive(false);
        var mark = root.AddComponent<DialogueMarkPopUp>();
        var markRoot = Game.UI("Root", root.transform);
        mark.RootObj = (RectTransform)markRoot.transform;
        markRoot.AddComponent<Image>();
        mark.BalloonTalk = Game.UI("Talk", markRoot.transform);
        mark.BalloonInteraction = Game.UI("Interact", markRoot.transform);
        return Game.Prefab(root);
    }

    // ---- the start room ----

    /// <summary>Adds the story's people and things to the start room's prefab (Rooms.RegisterStart put it in its bundle).</summary>
    static void StartRoom()
    {
        var room = Resources.Load<GameObject>(Rooms.Bundle(GameData.StartArea, AreaTest.AreaTypes.City) + "/" + GameData.StartRoom);

        // Finn: a standing NPC with his talk reach; his first words are the greeting, later ones follow the rules.
        var finn = Child(FinnName, room.transform, FinnPosition);
        var npc = finn.AddComponent<NormalNPC>();
        npc.DialogueIdNames.Add(GameData.FinnGreeting.ToString());
        npc.DialogByQuery = true;
        // His quest mark shows until he has met the player.
        var questMark = Child("QuestMark", finn.transform, new Vector3(0f, 2.5f, 0f));
        npc.QuestIconChecker = questMark.AddComponent<FactChecker>();
        npc.QuestIconChecker.DefaultActive = true;
        npc.QuestIconChecker.Validators = new[]
        {
            new FactCheckerValidator { Criterion = new[] { new CriterionStatic { Criterion = GameData.MetFinn, Fa = 1, Fb = 1 } }, SetActiveIfSuccess = false }
        };
        Child("Icon", questMark.transform, Vector3.zero);
        var talk = Child("TalkTrigger", finn.transform, Vector3.zero);
        talk.AddComponent<BoxCollider>().isTrigger = true;
        talk.AddComponent<NPCDialogTriggerEvent>();

        var chest = Child(ChestName, room.transform, new Vector3(0f, 0f, 3f));
        chest.AddComponent<BoxCollider>().isTrigger = true;
        var treasure = chest.AddComponent<TreasureTrigger>();
        treasure.ID = GameData.ArenaChest;
        treasure.TriggerID = GameData.ArenaChest;
        treasure.NeedActivate = true;

        var gate = Child(GateName, room.transform, new Vector3(-5f, 0f, 3f));
        gate.AddComponent<BoxCollider>().isTrigger = true;
        gate.AddComponent<DialogTrigger>().TriggerID = GameData.GateTrigger;

        var sign = Child(SignName, room.transform, new Vector3(5f, 0f, -3f));
        sign.AddComponent<BoxCollider>().isTrigger = true;
        sign.AddComponent<DialogTriggerEvent>().DialogueIdNames = GameData.TutorialSign.ToString();

        // The well: a rule-driven query that counts the wishes made at it (a response of the game's own).
        var well = Child(WellName, room.transform, new Vector3(0f, 0f, -5f));
        well.AddComponent<BoxCollider>().isTrigger = true;
        var wish = well.AddComponent<QueryTrigger>();
        wish.TriggerID = GameData.WellTrigger;
        wish.NeedActivate = true;

        var story = Child(StoryTriggerName, room.transform, new Vector3(-5f, 0f, -3f));
        story.AddComponent<BoxCollider>().isTrigger = true;
        story.AddComponent<SequenceTrigger>().TriggerID = GameData.FinnArrivesTrigger;

        Engine.MakePrefab(room);
    }

    /// <summary>An object under a prefab: built active, it wakes only in the room's live copies.</summary>
    internal static GameObject Child(string name, Transform parent, Vector3 position)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// The rules the area's RuleDatabase loads, and the start room's music (its own, another once the gate warned),
    /// in the map table and in the areas the AreaController has already read from it.
    /// </summary>
    static void StartAreaRulesAndMusic()
    {
        GameData.AddStoryRules(UnityEngine.Object.FindObjectOfType<RuleDatabase>().rulesData);

        var gateMusic = new UniqueBGM { BGM = GameData.GateMusic, Criterion = GameData.GateTalked, Fa = 1, Fb = 1 };
        var rooms = Game.Get<MapSubAreaData>(UnityEngine.Object.FindObjectOfType<MapDataConverter>(), "subAreaData");
        for (int i = 0; i < rooms.Count; i++)
        {
            if (rooms.Get(i).prefabName != GameData.StartRoom)
                continue;
            rooms.Get(i).BGM = WwiseManager.BGM.Tel_Harran;
            rooms.Get(i).UniqueBGM.Add(gateMusic);
        }
        foreach (SubArea room in AreaController.Instance.GetAreaDataBySubArea(GameData.StartRoom).subArea)
        {
            if (room.prefabName == GameData.StartRoom)
                room.BGM = WwiseManager.BGM.Tel_Harran;
        }
    }

    // ---- the companions joining and the ending ----

    public const string CompanionsName = "Companions", HeraldName = "Herald";

    /// <summary>
    /// In the start room: Aria, who asks to join with Bram (her dialogue plays the companions' cutscene; once they have
    /// joined, fact CompanionsJoined, she is no longer there), the herald, whose dialogue plays the ending, and the
    /// two cutscenes' story triggers (they play while their story event is active).
    /// </summary>
    static void JoinAndEndingPeople()
    {
        StoryCutscenes.Register();
        var room = Resources.Load<GameObject>(Rooms.Bundle(GameData.StartArea, AreaTest.AreaTypes.City) + "/" + GameData.StartRoom);
        var companions = Child(CompanionsName, room.transform, new Vector3(9f, 0f, 0f));
        var gone = companions.AddComponent<FactChecker>();
        gone.DefaultActive = true;
        gone.Validators = new[]
        {
            new FactCheckerValidator { Criterion = new[] { new CriterionStatic { Criterion = GameData.CompanionsJoined, Fa = 1, Fb = 1 } }, SetActiveIfSuccess = false }
        };
        Talker(companions.transform, "Aria", Vector3.zero, GameData.CompanionsAsk);
        Talker(room.transform, HeraldName, new Vector3(9f, 0f, -5f), GameData.HeraldAsks);

        var join = Child("CompanionsJoinTrigger", room.transform, new Vector3(6f, 0f, -8f));
        join.AddComponent<BoxCollider>().isTrigger = true;
        join.AddComponent<SequenceTrigger>().TriggerID = GameData.CompanionsJoinTrigger;
        var ending = Child("EndingTrigger", room.transform, new Vector3(9f, 0f, -8f));
        ending.AddComponent<BoxCollider>().isTrigger = true;
        ending.AddComponent<SequenceTrigger>().TriggerID = GameData.EndingTrigger;
        Engine.MakePrefab(room);
    }

    /// <summary>A standing NPC with his talk reach, saying the dialogue.</summary>
    internal static void Talker(Transform parent, string name, Vector3 position, int dialogue)
    {
        var person = Child(name, parent, position);
        person.AddComponent<NormalNPC>().DialogueIdNames.Add(dialogue.ToString());
        var talk = Child("TalkTrigger", person.transform, Vector3.zero);
        talk.AddComponent<BoxCollider>().isTrigger = true;
        talk.AddComponent<NPCDialogTriggerEvent>();
    }

    // ---- cutscenes ----

    static void RegisterCutscenes()
    {
        Resources.Register(WorldSceneManager.PathToScene + GameData.FinnArrivesCutscene, FinnArrives());
        Resources.Register(WorldSceneManager.PathToScene + GameData.OpeningVideo, OpeningVideo());
        Resources.Register(WorldSceneManager.PathToScene + GameData.GateCloses, GateCloses());
    }

    /// <summary>A short cutscene that hands the world back through a dialogue: the gate's warning.</summary>
    static GameObject GateCloses()
    {
        var root = new GameObject("Gate Closes");
        root.SetActive(false);
        root.AddComponent<EndCinematicsFlux>().TransData.WorldDialogName = GameData.GateWarning.ToString();
        root.AddComponent<ClipPlayer>().Clip = ClipPlayer.ClipEndingWith("Gate Closes", 0.5f, "FireEvent");
        return Game.Prefab(root);
    }

    /// <summary>
    /// The story cutscene: its player plays the Flux sequence, which stops for Finn's line and then ends the
    /// cutscene (EndCinematicsFlux through a send-message event), back to the world.
    /// </summary>
    static GameObject FinnArrives()
    {
        var sequenceRoot = new GameObject("Finn Arrives Sequence");
        sequenceRoot.SetActive(false);
        sequenceRoot.AddComponent<FSequence>();
        var line = Cutscenes.Event<StartDialogue>(sequenceRoot, "Line", 0.5f);
        line.DialogueName = GameData.CutsceneLine.ToString();
        line.Owner = sequenceRoot.transform;
        return Cutscenes.Player("Finn Arrives", sequenceRoot, 1f);
    }

    /// <summary>
    /// The opening video: the player with its screen, the skip prompt, the subtitles of each language, pause
    /// with the game; when it has played, the story cutscene follows.
    /// </summary>
    static GameObject OpeningVideo()
    {
        var root = Game.UI("Opening Video", null);
        root.SetActive(false);
        root.AddComponent<Canvas>();
        var player = root.AddComponent<MediaPlayer>();
        player.m_VideoPath = "Video/Opening.mp4";
        player.m_VideoLocation = MediaPlayer.FileLocation.RelativeToStreamingAssetsFolder;
        player.DurationMs = VideoLength * 1000f;
        Game.UI("Screen", root.transform).AddComponent<DisplayUGUI>();

        var prompt = Game.UI("SkipPrompt", root.transform).AddComponent<CanvasGroup>();
        prompt.alpha = 0f;
        var skip = root.AddComponent<SkipHandler>();
        skip.mp = player;
        skip.Canvas = prompt;

        var subtitles = root.AddComponent<SubtitleChanger>();
        Game.Set(subtitles, "_mediaPlayer", player);
        Game.Set(subtitles, "Subtitles", new[]
        {
            new SubtitleChanger.SubtitlePath { Language = Language.ENGLISH, Path = "Subtitles/Opening_en.srt" },
            new SubtitleChanger.SubtitlePath { Language = Language.FRENCH, Path = "Subtitles/Opening_fr.srt" },
            new SubtitleChanger.SubtitlePath { Language = Language.GERMANY, Path = string.Empty },
        });
        root.AddComponent<PauseVideo>().mp = player;

        var next = root.AddComponent<StartCutSceneFlux>();
        next.SceneName = GameData.FinnArrivesCutscene;
        VideoEvents.On(root, player, MediaPlayerEvent.EventType.FinishedPlaying, next);
        return Game.Prefab(root);
    }
}

/// <summary>
/// The engine's part of an Animator controller whose triggers start a state playing a clip that ends with an
/// animation event: the Animator stand-in plays nothing, so when one of the triggers is set this consumes it and,
/// the clip's length later (in real time, as the tutorial's clips run while the game stands still), sends the
/// clip's event to the object.
/// </summary>
public class TriggerClips : MonoBehaviour
{
    public Animator Animator;
    public string[] Triggers;
    public float Length;
    public string Function;
    private float _Left = -1f;

    void Update()
    {
        if (_Left >= 0f)
        {
            _Left -= Time.unscaledDeltaTime;
            if (_Left < 0f)
                gameObject.SendMessage(Function);
            return;
        }
        foreach (string trigger in Triggers)
        {
            if (Animator.GetBool(trigger))
            {
                Animator.ResetTrigger(trigger);
                _Left = Length;
                return;
            }
        }
    }
}

/// <summary>
/// The video prefab's saved event entries, which the engine stand-in does not keep: its VideoEventListener's list
/// (one event type and the cutscene event it fires) and the player's persistent call of OnVideoEvent. The listener
/// class is internal to the game, so it is reached by name.
/// </summary>
public class VideoEvents : MonoBehaviour
{
    public MediaPlayer Player;
    public Component Listener;

    void Awake()
    {
        MethodInfo onVideoEvent = Listener.GetType().GetMethod("OnVideoEvent");
        var call = (Action<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>)Delegate.CreateDelegate(
            typeof(Action<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>), Listener, onVideoEvent);
        Player.Events.AddListener(call);
    }

    public static void On(GameObject root, MediaPlayer player, MediaPlayerEvent.EventType type, InspectorCutsceneEvent fire)
    {
        Type listenerType = typeof(InspectorCutsceneEvent).Assembly.GetType("VideoEventListener");
        Type eventType = typeof(InspectorCutsceneEvent).Assembly.GetType("VideoEvent");
        Component listener = root.AddComponent(listenerType);
        object entry = Activator.CreateInstance(eventType);
        eventType.GetField("EventType").SetValue(entry, type);
        eventType.GetField("EventFunction").SetValue(entry, fire);
        Array events = Array.CreateInstance(eventType, 1);
        events.SetValue(entry, 0);
        listenerType.GetField("Events").SetValue(listener, events);
        var wiring = root.AddComponent<VideoEvents>();
        wiring.Player = player;
        wiring.Listener = listener;
    }
}

/// <summary>
/// The --talk option's player: waits until the leader is the player's, walks his reach into Finn's and presses
/// Confirm through two conversations (the second one's first answer), printing what the dialogue window shows.
/// </summary>
public class TalkToFinn : MonoBehaviour
{
    System.Collections.IEnumerator Start()
    {
        Dialoguer.events.onTextPhase += Print;
        for (int talk = 0; talk < 2; talk++)
        {
            yield return new WaitUntil(() => Game.InControl() && GlobalGameStatus.Instance.IsStateNormal());
            yield return new WaitForSeconds(1.1f);
            yield return Explore.WalkUpTo(AreaController.Instance.CurrRoom.transform.Find(Story.FinnName));
            yield return Press();
            yield return new WaitUntil(() => Dialoguer.IsRunning);
            while (Dialoguer.IsRunning)
            {
                yield return new WaitForSeconds(0.5f);
                if (EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.GetComponent<DialogueChoice>() != null)
                    EventSystem.current.Submit();
                else
                    yield return Press();
            }
        }
        Dialoguer.events.onTextPhase -= Print;
        System.Console.WriteLine("[story] facts: " + string.Join(", ", PartyManager.Instance.WorldInfo.LatestFacts.ConvertAll(f => f.Name + "=" + f.Value)) +
            "; quest " + GameData.FirstQuest + (QuestManager.Instance.GetQuestByKey(GameData.FirstQuest).GetActiveTask() == null ? " done" : " at " + QuestManager.Instance.GetQuestByKey(GameData.FirstQuest).GetActiveTask().TaskID) +
            "; gold " + PartyManager.Instance.Inventory.Gold);
    }

    static System.Collections.IEnumerator Press()
    {
        Rewired.ReInput.PressAction("Confirm");
        yield return null;
        Rewired.ReInput.ReleaseAction("Confirm");
        yield return null;
    }

    static void Print(DialoguerTextData data)
    {
        System.Console.WriteLine("[story] " + data.name + ": " + data.text + (data.choices.Length > 0 ? " [" + string.Join(" / ", data.choices) + "]" : ""));
    }
}

/// <summary>
/// The --story option: once the leader is the player's, prints the story's active events, walks the leader's body into
/// the start room's story trigger (the physics engine's message), prints the video and the lines that follow, going
/// on with Confirm, then the story's events again.
/// </summary>
public class StepIntoStory : MonoBehaviour
{
    System.Collections.IEnumerator Start()
    {
        yield return new WaitUntil(() => Game.InControl() && GlobalGameStatus.Instance.IsStateNormal());
        Print();
        Dialoguer.events.onTextPhase += Line;
        StartCoroutine(Explore.WalkTo(AreaController.Instance.CurrRoom.transform.Find(Story.StoryTriggerName).position));
        RenderHeads.Media.AVProVideo.MediaPlayer video = null;
        float until = Time.time + 5f;
        yield return new WaitUntil(() => Time.time > until || Dialoguer.IsRunning || ((video = FindObjectOfType<RenderHeads.Media.AVProVideo.MediaPlayer>()) != null && video.Control.IsPlaying()));
        if (Time.time > until)
        {
            System.Console.WriteLine("[story] nothing plays");
            yield break;
        }
        if (video != null)
            System.Console.WriteLine("[story] video playing, subtitles " + video.SubtitlePath);
        yield return new WaitUntil(() => Dialoguer.IsRunning);
        while (Dialoguer.IsRunning)
        {
            yield return new WaitForSeconds(0.5f);
            Rewired.ReInput.PressAction("Confirm");
            yield return null;
            Rewired.ReInput.ReleaseAction("Confirm");
        }
        yield return new WaitUntil(() => Game.InControl() && GlobalGameStatus.Instance.IsStateNormal());
        Dialoguer.events.onTextPhase -= Line;
        Print();
    }

    static void Print()
    {
        var story = PartyManager.Instance.StoryProgression;
        System.Console.WriteLine("[story] active events: " + string.Join(", ", story.ActiveEventID) + "; finished: " + string.Join(", ", story.FinishedEventID));
    }

    static void Line(DialoguerTextData data)
    {
        System.Console.WriteLine("[story] " + data.name + ": " + data.text);
    }
}
