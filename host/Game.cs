// The start, as the Unity player does it: Boot creates the objects that the game keeps across scenes (the first
// scene's kept objects, built here from the game's own classes and wired as the scene file wires them), registers
// every scene that the host can build, and lays the game's data where the engine would load it from. Host and tests
// share it: Engine.Reset(), Game.Boot(), Game.LoadScene(SplashScene.Name), then frames.
using System;
using System.Collections.Generic;
using System.Reflection;
using Calberix.database;
using Calberix.GameSettings;
using Rewired.Integration.UnityUI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Game
{
    /// <summary>The kept root that holds the managers (SceneManager keeps it across scenes).</summary>
    public static GameObject Root { get; private set; }
    public static Database Database { get; private set; }
    public static CalberixBackend Backend { get; private set; }
    public static ScreenFader Fader { get; private set; }
    public static GameSettingHandler Settings { get; private set; }

    /// <summary>The languages the language choice and the settings screen offer, in their dropdown order.</summary>
    public static readonly List<Language> Languages = new List<Language>
    {
        Language.ENGLISH, Language.FRENCH, Language.ITALIAN, Language.GERMANY, Language.SPANISH,
        Language.JAPANESE, Language.KOREAN, Language.POLAND, Language.CHINESE
    };

    /// <summary>The font families that CalberixBackend.FindFont swaps per language.</summary>
    public const string AntiHistory = "AntiHistory", AntiHistoryItalic = "AntiHistory Italic", OptimusPrinceps = "OptimusPrinceps",
        OptimusPrincepsSemiBold = "OptimusPrinceps SemiBold", Charcuterie = "Charcuterie";

    /// <summary>
    /// Creates the kept objects and registers the scenes. Call Engine.Reset() first; then load SplashScene.Name.
    /// A test's data goes in through addData, before the backend reads the Database.
    /// </summary>
    public static void Boot(Action<Database> addData = null)
    {
        // A new process starts with the game's static counters empty; tests boot again in one process.
        RunInfo.runners.Clear();
        Controls();

        Database = GameData.Build();
        if (addData != null)
            addData(Database);
        Resources.Register("character/Char" + GameData.Leader, Characters.Leader());

        // The event bus keeps itself.
        new GameObject("EventManager").AddComponent<EventManager>();

        Root = new GameObject("Game");
        Root.SetActive(false);

        var status = Add<GlobalGameStatus>(Root, "GlobalGameStatus");
        Add<WwiseManager>(Root, "WwiseManager");

        Backend = Add<CalberixBackend>(Root, "CalberixBackend");
        Backend.CalberixDatabase = Database;
        GameData.BuildFormations(Backend);
        Backend.ReferenceDataModel = FontSet(Language.NONE, "");
        foreach (Language language in Languages)
            Backend.FontDatas.Add(FontSet(language, " (" + language + ")"));

        Add<QuestManager>(Root, "QuestManager").QuestData = GameData.BuildQuests();
        var party = Add<PartyManager>(Root, "PartyManager");
        party.AchievementData = new CalberixAchivementClient(true);
        party.CharacterParty = new List<Calberix.core.MainCharacter>();
        party.NonActiveParty = new List<Calberix.core.MainCharacter>();
        Add<AssetBundleManager>(Root, "AssetBundleManager");
        Add<ParallelSupport>(Root, "ParallelSupport");

        // The screen cover that scene switches and loads fade, on its own canvas.
        var canvas = UI("Canvas", Root.transform);
        canvas.AddComponent<Canvas>();
        var faderObject = UI("ScreenFader", canvas.transform);
        var faderImage = faderObject.AddComponent<Image>();
        faderImage.color = Color.clear;
        Fader = faderObject.AddComponent<ScreenFader>();
        var loadingImage = UI("LoadingImage", canvas.transform);
        loadingImage.AddComponent<Image>();
        loadingImage.SetActive(false);

        Add<SceneManager>(Root, "SceneManager").ScreenFader = Fader;
        var loading = Add<LoadingManager>(Root, "LoadingManager");
        loading.Fader = Fader;
        loading.LoadingImage = loadingImage;

        var input = Add<GameplayInputManager>(Root, "GameplayInputManager");
        var loadController = input.gameObject.AddComponent<LoadController>();
        ControllerRows(loadController);
        Set(input, "loadController", loadController);

        Settings = SettingsScreen.Build(Root.transform, input);

        var eventSystem = new GameObject("EventSystem");
        eventSystem.transform.SetParent(Root.transform, false);
        eventSystem.AddComponent<EventSystem>();
        eventSystem.AddComponent<RewiredStandaloneInputModule>();

        Misc.Build(canvas.transform, Get<GameObject>(Settings, "GameSettingObj"));
        SettingsScreen.SetBackerButton(Settings, Misc.BackerButton.gameObject);

        Root.SetActive(true);

        RegisterScenes();
    }

    /// <summary>The keys of the keyboard map, by action (the second key of a direction is its negative pole).</summary>
    public static readonly (string action, KeyCode key, KeyCode negative)[] Keys =
    {
        ("Confirm", KeyCode.Return, KeyCode.None), ("Cancel", KeyCode.Backspace, KeyCode.None), ("Pause", KeyCode.Escape, KeyCode.None),
        ("Menu", KeyCode.M, KeyCode.None), ("Delete", KeyCode.Delete, KeyCode.None), ("ChangeTabL", KeyCode.Q, KeyCode.None),
        ("ChangeTabR", KeyCode.E, KeyCode.None), ("Attack", KeyCode.Space, KeyCode.None), ("Dash", KeyCode.LeftShift, KeyCode.None),
        ("Portal Toggle", KeyCode.F, KeyCode.None), ("LeftTrigger", KeyCode.PageUp, KeyCode.None), ("RightTrigger", KeyCode.PageDown, KeyCode.None),
        ("Vertical", KeyCode.UpArrow, KeyCode.DownArrow), ("Horizontal", KeyCode.RightArrow, KeyCode.LeftArrow),
        ("AltVertical", KeyCode.W, KeyCode.S), ("AltHorizontal", KeyCode.D, KeyCode.A), ("LookHorizontal", KeyCode.C, KeyCode.X),
    };

    /// <summary>The pad's buttons by action (an Xbox pad's order: A, B, X, Y, LB, RB, Back, Start).</summary>
    public static readonly (string action, int button)[] PadButtons =
    {
        ("Confirm", 0), ("Dash", 0), ("Cancel", 1), ("Delete", 2), ("Attack", 2), ("Menu", 3), ("ChangeTabL", 4), ("ChangeTabR", 5),
        ("Portal Toggle", 6), ("Pause", 7),
    };

    /// <summary>The pad's axes by action: the left stick (0, 1; down is positive on 1), the right stick's x (3), the d-pad (5, 6), the triggers (8, 9).</summary>
    public static readonly (string action, int axis, Rewired.Pole pole)[] PadAxes =
    {
        ("Horizontal", 0, Rewired.Pole.Positive), ("Vertical", 1, Rewired.Pole.Negative), ("LookHorizontal", 3, Rewired.Pole.Positive),
        ("AltHorizontal", 5, Rewired.Pole.Positive), ("AltVertical", 6, Rewired.Pole.Positive),
        ("LeftTrigger", 8, Rewired.Pole.Positive), ("RightTrigger", 9, Rewired.Pole.Positive),
    };

    /// <summary>Rewired's keyboard and pad maps of every action the game reads, as the editor's input data holds them.</summary>
    static void Controls()
    {
        foreach (var k in Keys)
        {
            Rewired.ReInput.MapKey(k.action, k.key);
            if (k.negative != KeyCode.None)
                Rewired.ReInput.MapKey(k.action, k.negative, Rewired.Pole.Negative);
        }
        foreach (var b in PadButtons)
            Rewired.ReInput.MapJoystickButton(b.action, b.button, "Button " + b.button);
        foreach (var a in PadAxes)
            Rewired.ReInput.MapJoystickAxis(a.action, a.axis, "Axis " + a.axis, a.pole);
    }

    /// <summary>The scenes the host can build, by the names the game loads them by.</summary>
    public static void RegisterScenes()
    {
        Engine.RegisterScene(SplashScene.Name, SplashScene.Build);
        Engine.RegisterScene(SetLanguageScene.Name, SetLanguageScene.Build);
        Engine.RegisterScene(TitleScene.Name, TitleScene.Build);
        Engine.RegisterScene(WorldScene.Name, WorldScene.Build);
        Engine.RegisterScene(CreditScene.Name, CreditScene.Build);
    }

    public static void LoadScene(string name)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(name);
    }

    public static string SceneName
    {
        get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; }
    }

    /// <summary>Runs frames until the scene is active (and one more so its objects have started).</summary>
    public static bool RunUntilScene(string name, int maxFrames = 3000)
    {
        bool reached = Engine.RunUntil(() => SceneName == name, maxFrames);
        Engine.Step(1);
        return reached;
    }

    /// <summary>
    /// From the title (loaded first when another scene is active): New Game, then frames until the opening has
    /// played and the party leader stands in the start room under the player's control. For tests that need a world.
    /// </summary>
    public static bool NewGameFromTitle(int maxFrames = 5000)
    {
        if (SceneName != TitleScene.Name)
        {
            LoadScene(TitleScene.Name);
            Engine.Step(1);
        }
        Click(TitleScene.NewGameButton);
        return RunUntilScene(WorldScene.Name, maxFrames) && Engine.RunUntil(InControl, maxFrames);
    }

    /// <summary>True while the leader is in the world under the player's control and no fade runs.</summary>
    public static bool InControl()
    {
        if (AreaController.Instance == null || AreaController.Instance.CurrPlayer == null)
            return false;
        var player = AreaController.Instance.CurrPlayer;
        return player.activeInHierarchy && player.GetComponent<PlayerController>().ControllerState == PlayerController.PlayerControllerState.Normal
            && Fader.IsNormalCondition() && AreaController.Instance.ScreenFader.IsNormalCondition();
    }

    /// <summary>Presses a Rewired action for one frame (down during the next frame, up the frame after).</summary>
    public static void PressAction(string action)
    {
        Rewired.ReInput.PressAction(action);
        Engine.Step(1);
        Rewired.ReInput.ReleaseAction(action);
        Engine.Step(1);
    }

    /// <summary>Clicks a button as the UI input module does on Submit: selects it and submits.</summary>
    public static void Click(Button button)
    {
        button.Select();
        EventSystem.current.Submit();
    }

    // ---- building helpers, for scene builders ----

    /// <summary>A child object with the component; built under an inactive parent, it wakes when the parent does.</summary>
    public static T Add<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    /// <summary>A UI object (with a RectTransform) under the parent.</summary>
    public static GameObject UI(string name, Transform parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    public static Text Label(string name, Transform parent, string text = "")
    {
        var label = UI(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>A button whose click calls the action, as a persistent onClick entry in the scene would.</summary>
    public static Button Button(string name, Transform parent, UnityAction onClick = null)
    {
        var go = UI(name, parent);
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// Makes a hierarchy built inactive (so nothing woke while it was wired) a prefab whose root is active, as a
    /// saved prefab is: its copies wake when instantiated.
    /// </summary>
    public static GameObject Prefab(GameObject builtInactive)
    {
        Engine.MakePrefab(builtInactive);
        builtInactive.SetActive(true);
        return builtInactive;
    }

    /// <summary>Sets a serialized field (public or private) as the scene file would.</summary>
    public static void Set(object target, string field, object value)
    {
        FieldInfo info = null;
        for (Type t = target.GetType(); info == null && t != null; t = t.BaseType)
            info = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
        if (info == null)
            throw new MissingFieldException(target.GetType().Name, field);
        info.SetValue(target, value);
    }

    public static T Get<T>(object target, string field)
    {
        FieldInfo info = null;
        for (Type t = target.GetType(); info == null && t != null; t = t.BaseType)
            info = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
        if (info == null)
            throw new MissingFieldException(target.GetType().Name, field);
        return (T)info.GetValue(target);
    }

    /// <summary>
    /// A set of the game's fonts (blank placeholders named by family). The reference set has the plain family
    /// names; a language's set carries the same family names (FindFont compares them) in fonts of its own.
    /// </summary>
    static FontDataModel FontSet(Language language, string suffix)
    {
        return new FontDataModel
        {
            Language = language,
            UI_AntiHistory = Font(AntiHistory, suffix),
            UI_OptimusPrinceps = Font(OptimusPrinceps, suffix),
            UI_OptimusPrincepsSemiBold = Font(OptimusPrincepsSemiBold, suffix),
            TMPro_AntiHistory = FontAsset(AntiHistory, suffix),
            TMPro_AntiHistory_italic = FontAsset(AntiHistoryItalic, suffix),
            TMPro_OptimusPrinceps = FontAsset(OptimusPrinceps, suffix),
            TMPro_Charcuterie = FontAsset(Charcuterie, suffix),
        };
    }

    static Font Font(string family, string suffix)
    {
        return new Font(family + suffix) { fontNames = new[] { family + suffix } };
    }

    static TMP_FontAsset FontAsset(string family, string suffix)
    {
        var asset = ScriptableObject.CreateInstance<TMP_FontAsset>();
        asset.name = family + suffix;
        asset.fontInfo.Name = family + suffix;
        return asset;
    }

    /// <summary>
    /// LoadController's preset rows, one per ControllerFor: the battle row reads the four directions that
    /// GameSetting.SetBattleController fills (keyboard rows as axes); gameplay and war read Rewired directly.
    /// </summary>
    static void ControllerRows(LoadController load)
    {
        FieldInfo field = typeof(LoadController).GetField("PresetData", BindingFlags.Instance | BindingFlags.NonPublic);
        Type rowType = field.FieldType.GetElementType();
        Array rows = Array.CreateInstance(rowType, Enum.GetValues(typeof(ControllerFor)).Length);
        ControlType[] directions = { ControlType.Forward, ControlType.Backward, ControlType.Left, ControlType.Right };
        for (int i = 0; i < rows.Length; i++)
        {
            object row = Activator.CreateInstance(rowType, true);
            bool battle = i == (int)ControllerFor.Battle;
            rowType.GetField("keyboard").SetValue(row, battle
                ? Array.ConvertAll(directions, c => new BindInfo { controlType = c, isAxis = true, AxisName = string.Empty })
                : new BindInfo[0]);
            rowType.GetField("gamepad").SetValue(row, battle
                ? Array.ConvertAll(directions, c => new BindInfo { controlType = c, AxisName = string.Empty, inputMode = InputMode.Gamepad })
                : new BindInfo[0]);
            rows.SetValue(row, i);
        }
        field.SetValue(load, rows);
    }
}
