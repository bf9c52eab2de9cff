using System;
using System.IO;
using System.Reflection;
using Calberix.GameSettings;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Settings and key binding (job 4): the settings screen built from the game's own classes, as its
/// scene holds them, with saves written under a temporary HOME.
/// </summary>
public class SettingsTests : IDisposable
{
    readonly string home;

    public SettingsTests()
    {
        Engine.Reset();
        home = Path.Combine(Path.GetTempPath(), "calberix-settings-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(home);
        Environment.SetEnvironmentVariable("HOME", home);
        CalberixBackend.SavePath = Path.Combine(home, "Documents", "save");
        GameSetting.ControllerPreset = 0;
        GameSetting.RandomActPosition = true;
        GameSetting.FullScreen = true;
    }

    public void Dispose()
    {
        var exceptions = Engine.Exceptions.ToArray();
        Engine.Reset();
        try { Directory.Delete(home, true); } catch (IOException) { }
        Assert.Empty(exceptions);
    }

    static void Set(object target, string field, object value)
    {
        Type type = target.GetType();
        FieldInfo info = null;
        while (info == null && type != null)
        {
            info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            type = type.BaseType;
        }
        info.SetValue(target, value);
    }

    static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    /// <summary>The settings screen: the option controls in the order GameSettingHandler reads them.</summary>
    class Screen
    {
        public GameSettingHandler Handler;
        public GameplayInputManager Input;
        public ToggleOptionComponent RandomAct;
        public ToggleOptionComponent FullScreen;
        public SliderOptionComponent Music;
        public ButtonOptionComponent Preset;
        public Dropdown Language;
        public SaveSettingDialog Dialog;
        public SetOptionInput OptionInput;
        public ReservedKeyDialog Reserved;
        public GameObject Root;
    }

    static ToggleOptionComponent Toggle(GameObject root, string id, bool video)
    {
        var opt = Child<ToggleOptionComponent>(root, id);
        Set(opt, "ToggleID", id);
        Set(opt, "toggle", opt.gameObject.AddComponent<Toggle>());
        Set(opt, "VideoSetting", video);
        return opt;
    }

    static DropdownOptionComponent Dropdown(GameObject root, string id, bool video)
    {
        var opt = Child<DropdownOptionComponent>(root, id);
        Set(opt, "DropdownID", id);
        Set(opt, "dropdown", opt.gameObject.AddComponent<Dropdown>());
        Set(opt, "ThisButton", opt.gameObject.AddComponent<Button>());
        Set(opt, "VideoSetting", video);
        return opt;
    }

    static SliderOptionComponent Slider(GameObject root, string id, Text info)
    {
        var opt = Child<SliderOptionComponent>(root, id);
        Set(opt, "SliderID", id);
        Set(opt, "InfoText", info);
        var slider = opt.gameObject.AddComponent<Slider>();
        slider.maxValue = 100f;
        Set(opt, "slider", slider);
        return opt;
    }

    static BindInfo Bind(ControlType control, KeyCode key, bool axis = false)
    {
        return new BindInfo { controlType = control, keyCode = key, isAxis = axis, AxisName = string.Empty };
    }

    /// <summary>LoadController's preset rows: the battle controller has the four directions, keyboard rows stored as axes.</summary>
    static void PresetRows(LoadController load)
    {
        FieldInfo field = typeof(LoadController).GetField("PresetData", BindingFlags.Instance | BindingFlags.NonPublic);
        Type rowType = field.FieldType.GetElementType();
        Array rows = Array.CreateInstance(rowType, 3);
        for (int i = 0; i < 3; i++)
        {
            object row = Activator.CreateInstance(rowType, true);
            bool battle = i == (int)ControllerFor.Battle;
            rowType.GetField("keyboard").SetValue(row, battle
                ? new[] { Bind(ControlType.Forward, 0, true), Bind(ControlType.Backward, 0, true), Bind(ControlType.Left, 0, true), Bind(ControlType.Right, 0, true) }
                : new BindInfo[0]);
            rowType.GetField("gamepad").SetValue(row, battle
                ? new[] { Bind(ControlType.Forward, 0), Bind(ControlType.Backward, 0), Bind(ControlType.Left, 0), Bind(ControlType.Right, 0) }
                : new BindInfo[0]);
            rows.SetValue(row, i);
        }
        field.SetValue(load, rows);
    }

    /// <summary>The data asset with every table present and empty.</summary>
    static Calberix.database.Database EmptyDatabase()
    {
        var db = ScriptableObject.CreateInstance<Calberix.database.Database>();
        foreach (FieldInfo field in typeof(Calberix.database.Database).GetFields())
        {
            if (typeof(ScriptableObject).IsAssignableFrom(field.FieldType))
            {
                field.SetValue(db, ScriptableObject.CreateInstance(field.FieldType));
            }
        }
        return db;
    }

    /// <summary>Builds the screen inactive, wires it as the scene would, then activates it (Awake loads the settings).</summary>
    static Screen Build(params ReservedKey[] reserved)
    {
        if (CalberixBackend.Instance == null)
        {
            var backendObject = new GameObject("Backend");
            backendObject.SetActive(false);
            var backend = backendObject.AddComponent<CalberixBackend>();
            backend.CalberixDatabase = EmptyDatabase();
            backendObject.SetActive(true);
            new GameObject("Sound").AddComponent<WwiseManager>();
            new GameObject("Events").AddComponent<EventManager>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
        }

        var s = new Screen();
        var info = new GameObject("Info").AddComponent<Text>();
        s.Root = new GameObject("Settings");
        s.Root.SetActive(false);

        var options = Child<OptionComponentHandler>(s.Root, "Options");
        s.RandomAct = Toggle(s.Root, "RandomAct", false);
        var oneButton = Toggle(s.Root, "OneButton", false);
        s.FullScreen = Toggle(s.Root, "FullScreen", true);
        var resolution = Dropdown(s.Root, "Resolution", true);
        var quality = Dropdown(s.Root, "Quality", true);
        var volumes = new[] { Slider(s.Root, "Music", info), Slider(s.Root, "Sfx", info), Slider(s.Root, "Voice", info) };
        s.Preset = Child<ButtonOptionComponent>(s.Root, "Preset");
        Set(s.Preset, "ButtonOptionID", "Preset");
        Set(s.Preset, "option", new[] { new GameObject("P0"), new GameObject("P1"), new GameObject("P2") });
        var vsync = Toggle(s.Root, "Vsync", true);
        var language = Dropdown(s.Root, "Language", false);
        var mouse = Toggle(s.Root, "Mouse", false);
        s.Music = volumes[0];
        Set(options, "OptionComponent", new[]
        {
            s.RandomAct.gameObject, oneButton.gameObject, s.FullScreen.gameObject, resolution.gameObject, quality.gameObject,
            volumes[0].gameObject, volumes[1].gameObject, volumes[2].gameObject, s.Preset.gameObject, vsync.gameObject,
            language.gameObject, mouse.gameObject
        });

        var video = Child<VideoSettingHandler>(s.Root, "Video");
        Set(video, "QualityOptionDropdown", Get<Dropdown>(quality, "dropdown"));
        Set(video, "ResolutionOptionDropdown", Get<Dropdown>(resolution, "dropdown"));
        var languages = Child<LanguageSettingHandler>(s.Root, "Languages");
        Set(languages, "LanguageOptionDropdown", Get<Dropdown>(language, "dropdown"));
        languages.AvailableLanguages = new System.Collections.Generic.List<Language> { Language.ENGLISH, Language.GERMANY, Language.FRENCH };
        s.Language = Get<Dropdown>(language, "dropdown");

        var load = Child<LoadController>(s.Root, "LoadController");
        PresetRows(load);
        s.Input = Child<GameplayInputManager>(s.Root, "GameplayInput");
        Set(s.Input, "loadController", load);
        var presets = Child<ControllerPreset>(s.Root, "Presets");
        var optionInput = s.OptionInput = Child<SetOptionInput>(s.Root, "OptionInput");
        Set(optionInput, "settingController", new SettingControllerHandler[0]);

        s.Handler = Child<GameSettingHandler>(s.Root, "Handler");
        s.Dialog = Child<SaveSettingDialog>(s.Root, "SaveDialog");
        Set(s.Dialog, "Panel", new GameObject("Panel"));
        Set(s.Dialog, "NoButton", Child<Button>(s.Root, "No"));
        Set(s.Dialog, "ApplySettingButton", Child<Button>(s.Root, "Apply"));
        Set(s.Dialog, "TimeText", Child<Text>(s.Root, "Time"));
        Set(s.Dialog, "CountDownStart", 10);
        Set(s.Dialog, "SettingHandler", s.Handler);
        s.Reserved = Child<ReservedKeyDialog>(s.Root, "Reserved");
        Set(s.Reserved, "Text", Child<Text>(s.Reserved.gameObject, "Text"));
        Set(s.Reserved, "Button", new GameObject("Ok"));

        Set(s.Handler, "ReservedKeyDialog", s.Reserved);
        Set(s.Handler, "ReservedKeys", reserved);
        s.Handler.componentHandler = options;
        Set(s.Handler, "settingControllerHandler", new SettingControllerHandler[0]);
        Set(s.Handler, "GameSettingObj", new GameObject("Panel"));
        Set(s.Handler, "videoHandler", video);
        s.Handler.languageHandler = languages;
        Set(s.Handler, "SaveSettingDialog", s.Dialog);
        Set(s.Handler, "SaveChangesSuccessfull", new GameObject("Saved"));
        Set(s.Handler, "ApplyText", Child<Text>(s.Root, "ApplyText"));
        Set(s.Handler, "SaveChangesSuccessfullButton", Child<Button>(s.Root, "SavedOk"));
        Set(s.Handler, "GameplayInputManager", s.Input);
        Set(s.Handler, "ControllerPreset", presets);
        Set(s.Handler, "SetOptionInput", optionInput);

        s.Reserved.gameObject.SetActive(false);
        s.Root.SetActive(true);
        Engine.Step(1);
        return s;
    }

    static string SettingsFile
    {
        get { return Path.Combine(CalberixBackend.SavePath, "Setting", "GameSetting.gd"); }
    }

    [Fact]
    public void ChangedOptionAndControllerPresetAreStillThereAfterAReload()
    {
        var s = Build();
        s.Handler.Activate(() => { });
        s.RandomAct.OnClick();
        s.Preset.ChangeValueSave(2);
        s.Language.value = 2;
        s.Handler.ApplyButton();
        Assert.True(File.Exists(SettingsFile));

        // A new start: the statics hold other values until the saved file is read.
        Engine.Reset();
        GameSetting.ControllerPreset = 0;
        GameSetting.RandomActPosition = true;
        GameSetting.Language = Language.ENGLISH;
        s = Build();

        Assert.Equal(2, GameSetting.ControllerPreset);
        Assert.False(GameSetting.RandomActPosition);
        Assert.Equal(2, (int)s.Preset.Value);
        Assert.False((bool)s.RandomAct.Value);
        Assert.Equal("TimedHitS", GameSetting.GetTimedHitOneButton());
        Assert.True(s.Handler.InitializeLanguage());
        Assert.Equal(Language.FRENCH, GameSetting.Language);
        s.Handler.Activate(() => { });
        Assert.Equal(2, s.Language.value);

        // The battle bindings GameplayInputManager loaded answer to the keys.
        UnityEngine.Input.Press(KeyCode.UpArrow);
        Engine.Step(1);
        Assert.Equal(1f, s.Input.GetAxis(AxisType.Vertical, ControllerFor.Battle));
        UnityEngine.Input.Release(KeyCode.UpArrow);
        UnityEngine.Input.Press(KeyCode.LeftArrow);
        Engine.Step(1);
        Assert.Equal(0f, s.Input.GetAxis(AxisType.Vertical, ControllerFor.Battle));
        Assert.Equal(-1f, s.Input.GetAxis(AxisType.Horizontal, ControllerFor.Battle));
    }

    [Fact]
    public void AVideoChangeIsOnlyTriedAndRefusingItRestoresTheSavedValue()
    {
        var s = Build();
        s.Handler.Activate(() => { });
        s.FullScreen.OnClick();
        s.Handler.ApplyButton();

        Assert.False(GameSetting.FullScreen);
        Assert.False(UnityEngine.Screen.fullScreen);
        Assert.False(File.Exists(SettingsFile));
        Assert.True(Get<GameObject>(s.Dialog, "Panel").activeSelf);

        s.Dialog.NoButtonAction();
        Assert.True(GameSetting.FullScreen);
        Assert.True(UnityEngine.Screen.fullScreen);
        Assert.False(s.Handler.componentHandler.IsVideoMakeChange());
    }

    [Fact]
    public void AnUnreadableSettingsFileIsReplacedByTheDefaults()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
        Build();
        CalberixBackend.Instance.SaveSetting("Setting", "GameSetting.gd", "True_False");
        GameSetting.ControllerPreset = 1;

        Engine.Reset();
        Build();

        Assert.Equal(0, GameSetting.ControllerPreset);
        Assert.Equal(GameSetting.GetStringData(), CalberixBackend.Instance.LoadSetting("Setting", "GameSetting.gd"));
    }

    /// <summary>A panel of bind buttons for one device; with an axis name the buttons also probe that pad axis.</summary>
    static ButtonBindInput[] BindPanel(InputMode mode, string axis, params BindInfo[] binds)
    {
        var panel = new GameObject("BindPanel");
        panel.SetActive(false);
        var handler = panel.AddComponent<SettingControllerHandler>();
        handler.inputMode = mode;
        var buttons = new ButtonBindInput[binds.Length];
        for (int i = 0; i < binds.Length; i++)
        {
            var button = Child<Button>(panel, "Bind" + i);
            button.image = button.gameObject.AddComponent<Image>();
            Child<Text>(button.gameObject, "Label");
            buttons[i] = button.gameObject.AddComponent<ButtonBindInput>();
            buttons[i].bindInfo = binds[i];
            binds[i].inputMode = mode;
            Set(buttons[i], "controllerHandler", handler);
            Set(buttons[i], "inputType", mode);
            Type axisType = typeof(ButtonBindInput).GetNestedType("AxisData", BindingFlags.NonPublic);
            Array axes = Array.CreateInstance(axisType, axis == null ? 0 : 1);
            if (axis != null)
            {
                object data = Activator.CreateInstance(axisType, true);
                axisType.GetField("AxisName").SetValue(data, axis);
                axes.SetValue(data, 0);
            }
            Set(buttons[i], "AllAxisData", axes);
        }
        if (axis != null)
        {
            // The two directions of one stick axis, as the scene pairs them.
            buttons[0].gameObject.AddComponent<SetOppositeAxis>().Other = buttons[1];
        }
        Set(handler, mode == InputMode.Gamepad ? "GamepadButtons" : "KeyboardButtons", buttons);
        panel.SetActive(true);
        return buttons;
    }

    static void PressAndStep(KeyCode key)
    {
        UnityEngine.Input.Press(key);
        Engine.Step(1);
        UnityEngine.Input.Release(key);
        Engine.Step(1);
    }

    [Fact]
    public void ARebindRefusesAReservedKeyAndTakesAFreeOneFromTheButtonThatHeldIt()
    {
        var s = Build(new ReservedKey { Code = KeyCode.Escape, Function = "Pause" });
        var buttons = BindPanel(InputMode.KeyboardAndMouse, null, Bind(ControlType.Confirm, KeyCode.A), Bind(ControlType.Cancel, KeyCode.S));

        buttons[1].OnPress();
        Engine.Step(1);
        PressAndStep(KeyCode.Escape);
        Assert.Equal(KeyCode.S, buttons[1].bindInfo.keyCode);
        Assert.True(s.Reserved.gameObject.activeSelf);

        buttons[1].OnPress();
        Engine.Step(1);
        PressAndStep(KeyCode.A);
        Assert.Equal(KeyCode.A, buttons[1].bindInfo.keyCode);
        Assert.Equal(KeyCode.None, buttons[0].bindInfo.keyCode);
    }

    [Fact]
    public void AGamepadRebindIgnoresKeyboardKeys()
    {
        var s = Build();
        var buttons = BindPanel(InputMode.Gamepad, null, Bind(ControlType.Confirm, KeyCode.JoystickButton0), Bind(ControlType.Cancel, KeyCode.JoystickButton1));

        buttons[0].OnPress();
        Engine.Step(1);
        PressAndStep(KeyCode.Return);
        Assert.Equal(KeyCode.JoystickButton0, buttons[0].bindInfo.keyCode);

        PressAndStep(KeyCode.JoystickButton1);
        Assert.Equal(KeyCode.JoystickButton1, buttons[0].bindInfo.keyCode);
        Assert.Equal(KeyCode.None, buttons[1].bindInfo.keyCode);
    }

    [Fact]
    public void AGamepadAxisRebindTakesTheDirectionPushedPastTheDeadZoneAndGivesItsPairTheOther()
    {
        Build();
        var buttons = BindPanel(InputMode.Gamepad, "joy_0_axis_1", Bind(ControlType.Forward, KeyCode.JoystickButton0), Bind(ControlType.Backward, KeyCode.JoystickButton1));

        buttons[0].OnPress();
        Engine.Step(1);
        UnityEngine.Input.SetAxis("joy_0_axis_1", 0.2f);
        Engine.Step(1);
        Assert.Equal(string.Empty, buttons[0].bindInfo.AxisName);

        UnityEngine.Input.SetAxis("joy_0_axis_1", -0.9f);
        Engine.Step(2);
        Assert.True(buttons[0].bindInfo.isAxis);
        Assert.Equal("joy_0_axis_1", buttons[0].bindInfo.AxisName);
        Assert.False(buttons[0].bindInfo.isPositive);
        Assert.Equal("joy_0_axis_1", buttons[1].bindInfo.AxisName);
        Assert.True(buttons[1].bindInfo.isPositive);
    }

    [Fact]
    public void TheControllerUsedLastSetsTheInputMode()
    {
        var s = Build();
        s.Handler.Activate(() => { });
        ReInput.ConnectJoystick("Sony DualShock 4");

        PressAndStep(KeyCode.JoystickButton1);
        s.OptionInput.TriggerChangeController();
        Assert.Equal(InputMode.Gamepad, s.Input.activeController);

        PressAndStep(KeyCode.Return);
        s.OptionInput.TriggerChangeController();
        Assert.Equal(InputMode.KeyboardAndMouse, s.Input.activeController);
    }

    [Fact]
    public void AGamepadDirectionIsHeldFromItsButtonAndReportedDownOnce()
    {
        var s = Build();
        s.Input.AddChangeControllerListener();
        EventManager.Instance.TriggerEvent(new ChangeController(ControllerType.XboxController));

        UnityEngine.Input.Press(KeyCode.JoystickButton3);
        Engine.Step(1);
        Assert.True(s.Input.GetButton(ControlType.Forward, ControllerFor.Battle));
        Assert.True(s.Input.GetButtonDown(ControlType.Forward, ControllerFor.Battle));
        Engine.Step(1);
        Assert.False(s.Input.GetButtonDown(ControlType.Forward, ControllerFor.Battle));
        Assert.Equal(1f, s.Input.GetAxisRaw(AxisType.Vertical, ControllerFor.Battle));

        UnityEngine.Input.Release(KeyCode.JoystickButton3);
        Engine.Step(1);
        Assert.False(s.Input.GetButton(ControlType.Forward, ControllerFor.Battle));
    }

    [Fact]
    public void AKeyboardDirectionIsDownOnlyOnTheFrameItsKeyGoesDown()
    {
        var s = Build();
        ReInput.MapKey("Vertical", KeyCode.UpArrow);
        ReInput.MapKey("Vertical", KeyCode.DownArrow, Pole.Negative);

        UnityEngine.Input.Press(KeyCode.UpArrow);
        Engine.Step(1);
        Assert.True(s.Input.GetButtonDown(ControlType.Forward, ControllerFor.Battle));
        Assert.False(s.Input.GetButtonDown(ControlType.Backward, ControllerFor.Battle));
        Engine.Step(1);
        Assert.False(s.Input.GetButtonDown(ControlType.Forward, ControllerFor.Battle));
    }

    [Fact]
    public void AVolumeMovedWithTheStickIsHeardAtOnceAndUndoneWhenLeavingWithoutApplying()
    {
        var s = Build();
        ReInput.MapKey("Horizontal", KeyCode.LeftArrow, Pole.Negative);
        Set(s.Music, "Speed", 1000f);
        Set(s.Music, "isVolumeSetting", true);
        bool closed = false;
        s.Handler.Activate(() => closed = true);
        Assert.Equal(100f, (float)s.Music.Value);

        EventSystem.current.SetSelectedGameObject(s.Music.gameObject);
        UnityEngine.Input.Press(KeyCode.LeftArrow);
        Engine.RunSeconds(0.5f);
        UnityEngine.Input.Release(KeyCode.LeftArrow);

        // A step every 0.2 s of holding: two steps of 10 in half a second.
        Assert.Equal(80f, GameSetting.Volume[0], 3);
        Assert.Equal(80f, AkSoundEngine.RTPCValue("BGM").Value, 3);
        Assert.True(s.Music.IsMadeChange);

        s.Handler.Exit();
        Assert.True(closed);
        Assert.Equal(100f, GameSetting.Volume[0]);
        Assert.Equal(100f, AkSoundEngine.RTPCValue("BGM").Value);
    }
}
