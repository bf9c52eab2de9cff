// The settings screen that the first scene keeps, on a canvas of its own (a dropdown's list blocker goes under it,
// where GameSettingHandler looks for it), wired as the scene file wires it: GameSettingHandler and what it reads; the
// option controls (in the order of componentHandler.Keys) on four tabs that the TopTabBarSeting tab bar steps through
// (gameplay, video, sound, controls: the controller preset with its previews and the battle's key binding panels for
// the keyboard and the pad); the Apply, Reset and Back buttons; the dialogs (trying a video change, a reserved key,
// changes saved). The title and the pause menu open it with Activate.
using System;
using System.Collections.Generic;
using Calberix.GameSettings;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class SettingsScreen
{
    /// <summary>The option ids, in the order GameSettingHandler reads Keys[0..11].</summary>
    public static readonly string[] Keys =
    {
        "RandomActPosition", "OneButtonAct", "FullScreen", "VideoResolution", "VideoQuality",
        "MusicVolume", "SoundVolume", "VoiceVolume", "ControllerPreset", "Vsync", "Language", "MouseSupport"
    };

    /// <summary>The tabs in the tab bar's order, and the tab of each option of Keys.</summary>
    public static readonly string[] Tabs = { "Gameplay", "Video", "Sound", "Controls" };
    static readonly int[] TabOf = { 0, 0, 1, 1, 1, 2, 2, 2, 3, 1, 0, 0 };

    /// <summary>The battle directions of the key binding panels, in the columns of GameSetting.Controller.</summary>
    static readonly ControlType[] Directions = { ControlType.Forward, ControlType.Backward, ControlType.Left, ControlType.Right };

    /// <summary>Keys that no binding may take.</summary>
    static readonly ReservedKey[] ReservedKeys = { new ReservedKey { Code = KeyCode.Escape, Function = "Pause" } };

    public static GameSettingHandler Build(Transform parent, GameplayInputManager input)
    {
        var root = Game.UI("GameSetting", parent);
        root.AddComponent<Canvas>();
        var panel = Game.UI("Panel", root.transform);
        var info = Game.Label("Info", panel.transform);
        var tabs = new GameObject[Tabs.Length];
        for (int t = 0; t < Tabs.Length; t++)
            tabs[t] = Game.UI(Tabs[t], panel.transform);

        var options = root.AddComponent<OptionComponentHandler>();
        var controls = new GameObject[Keys.Length];
        var dropdowns = new List<Dropdown>();
        var rows = new int[Tabs.Length];
        for (int i = 0; i < Keys.Length; i++)
        {
            string id = Keys[i];
            var button = Game.Button(id, tabs[TabOf[i]].transform);
            var go = controls[i] = button.gameObject;
            go.transform.localPosition = new Vector3(0f, -60f * rows[TabOf[i]]++, 0f);
            button.navigation = new Navigation { mode = Navigation.Mode.Vertical };
            if (i == 3 || i == 4 || i == 10)
            {
                var dropdown = Game.UI("Dropdown", go.transform).AddComponent<Dropdown>();
                dropdowns.Add(dropdown);
                var option = go.AddComponent<DropdownOptionComponent>();
                Game.Set(option, "DropdownID", id);
                Game.Set(option, "dropdown", dropdown);
                Game.Set(option, "ThisButton", button);
                Game.Set(option, "InfoText", info);
                Game.Set(option, "VideoSetting", i != 10);
                button.onClick.AddListener(option.OnClick);
                var onHide = dropdown.gameObject.AddComponent<DropdownComponentOnHide>();
                Game.Set(onHide, "buttonNavigator", button);
                Game.Set(onHide, "dropdownOptionComponent", option);
                Game.Set(onHide, "dropdown", dropdown);
            }
            else if (i >= 5 && i <= 7)
            {
                var slider = Game.UI("Slider", go.transform).AddComponent<Slider>();
                slider.maxValue = 100f;
                var option = go.AddComponent<SliderOptionComponent>();
                Game.Set(option, "SliderID", id);
                Game.Set(option, "slider", slider);
                Game.Set(option, "Speed", 1000f);
                Game.Set(option, "InfoText", info);
                Game.Set(option, "isVolumeSetting", true);
                Game.Set(option, "SoundType", (WwiseManager.SoundType)(i - 5));
            }
            else if (i == 8)
            {
                var option = go.AddComponent<ButtonOptionComponent>();
                Game.Set(option, "ButtonOptionID", id);
                Game.Set(option, "option", new[] { Game.UI("Preset1", go.transform), Game.UI("Preset2", go.transform), Game.UI("Preset3", go.transform) });
                Game.Set(option, "InfoText", info);
                var previews = Game.UI("Previews", tabs[3].transform).AddComponent<ShowPreviewPreset>();
                previews.ButtonOption = option;
                previews.Previews = new[] { Game.UI("Preview1", previews.transform), Game.UI("Preview2", previews.transform), Game.UI("Preview3", previews.transform) };
            }
            else
            {
                var option = go.AddComponent<ToggleOptionComponent>();
                Game.Set(option, "ToggleID", id);
                Game.Set(option, "toggle", Game.UI("Toggle", go.transform).AddComponent<Toggle>());
                Game.Set(option, "InfoText", info);
                Game.Set(option, "VideoSetting", i == 2 || i == 9);
                button.onClick.AddListener(option.OnClick);
            }
        }
        Game.Set(options, "OptionComponent", controls);

        var keys = BattleKeys(tabs[3].transform, info);

        var video = root.AddComponent<VideoSettingHandler>();
        Game.Set(video, "ResolutionOptionDropdown", dropdowns[0]);
        Game.Set(video, "QualityOptionDropdown", dropdowns[1]);
        var languages = root.AddComponent<LanguageSettingHandler>();
        Game.Set(languages, "LanguageOptionDropdown", dropdowns[2]);
        languages.AvailableLanguages = new List<Language>(Game.Languages);

        var presets = root.AddComponent<ControllerPreset>();
        Game.Set(presets, "GameplayInputManager", input);
        var optionInput = root.AddComponent<SetOptionInput>();
        Game.Set(optionInput, "settingController", new[] { keys });

        var dialogObject = Game.UI("SaveSettingDialog", root.transform);
        var dialog = dialogObject.AddComponent<SaveSettingDialog>();
        var dialogPanel = Game.UI("Panel", dialogObject.transform);
        dialogPanel.SetActive(false);
        Game.Set(dialog, "Panel", dialogPanel);
        Game.Set(dialog, "NoButton", Game.Button("No", dialogPanel.transform, dialog.NoButtonAction));
        Game.Set(dialog, "TimeText", Game.Label("Time", dialogPanel.transform));
        Game.Set(dialog, "CountDownStart", 10);

        var reservedObject = Game.UI("ReservedKeyDialog", root.transform);
        var reserved = reservedObject.AddComponent<ReservedKeyDialog>();
        Game.Set(reserved, "Text", Game.Label("Text", reservedObject.transform));
        Game.Set(reserved, "Button", Game.Button("Ok", reservedObject.transform, () => reservedObject.SetActive(false)).gameObject);
        reservedObject.SetActive(false);

        var handler = root.AddComponent<GameSettingHandler>();
        handler.SaveDirectionToInputManager = true;
        var apply = Game.Button("Apply", panel.transform, handler.ApplyButton);
        var bottom = new[] { apply, Game.Button("Reset", panel.transform, handler.ResetAll), Game.Button("Back", panel.transform, handler.Exit) };
        for (int b = 0; b < bottom.Length; b++)
            bottom[b].transform.localPosition = new Vector3(120f * (b - 1), -300f, 0f);
        foreach (var control in panel.GetComponentsInChildren<Button>(true))
            if (control.GetComponent<ButtonBindInput>() == null)
                CancelLeaves(control.gameObject, handler);
        Game.Set(dialog, "ApplySettingButton", Game.Button("Apply", dialogPanel.transform, dialog.YesButtonAction));

        var saved = Game.UI("SaveChangesSuccessfull", root.transform);
        var savedButton = Game.Button("Ok", saved.transform, () =>
        {
            saved.SetActive(false);
            apply.Select();
        });
        saved.SetActive(false);

        Game.Set(dialog, "SettingHandler", handler);
        Game.Set(handler, "ReservedKeyDialog", reserved);
        Game.Set(handler, "ReservedKeys", ReservedKeys);
        handler.componentHandler = options;
        Game.Set(handler, "settingControllerHandler", new[] { keys });
        Game.Set(handler, "GameSettingObj", panel);
        Game.Set(handler, "videoHandler", video);
        handler.languageHandler = languages;
        Game.Set(handler, "SaveSettingDialog", dialog);
        Game.Set(handler, "SaveChangesSuccessfull", saved);
        Game.Set(handler, "ApplyText", Game.Label("ApplyText", saved.transform));
        Game.Set(handler, "SaveChangesSuccessfullButton", savedButton);
        Game.Set(handler, "GameplayInputManager", input);
        Game.Set(handler, "ControllerPreset", presets);
        Game.Set(handler, "SetOptionInput", optionInput);

        TabBar(panel, info, tabs, controls, keys, dropdowns.ToArray(), bottom);
        return handler;
    }

    /// <summary>The host's --settings option: on the title, open Settings, print each tab's options and key bindings, go Back.</summary>
    public static bool ShowOnTitle;
    /// <summary>With --settings: the language chosen and applied first (--language NAME), the keyboard panel's direction
    /// rebound to a key and applied (--bind DIR KEY), Reset applied (--reset).</summary>
    public static string ChooseLanguage, BindDirection, BindKey;
    public static bool ResetAndApply;

    public static void Show()
    {
        Game.Click(TitleSceneController.Instance.SettingGameButton);
        Engine.Step(2);
        var panel = Game.Get<GameObject>(Game.Settings, "GameSettingObj");
        var bar = panel.GetComponent<TopTabBarSeting>();
        Button apply = panel.transform.Find("Apply").GetComponent<Button>(), back = panel.transform.Find("Back").GetComponent<Button>();
        if (ChooseLanguage != null)
        {
            var language = Game.Settings.componentHandler.GetIComponent("Language") as DropdownOptionComponent;
            Game.Click(language.GetComponent<Button>());
            var list = language.transform.Find("Dropdown/Dropdown List/Content");
            list.GetChild(Game.Languages.IndexOf((Language)Enum.Parse(typeof(Language), ChooseLanguage))).GetComponent<Toggle>().Select();
            EventSystem.current.Submit();
            Apply(apply);
            Console.WriteLine("[host] settings: language " + ChooseLanguage + " chosen, Apply, Back, Settings again");
            Game.Click(back);
            Game.Click(TitleSceneController.Instance.SettingGameButton);
            Engine.Step(2);
        }
        if (BindDirection != null)
        {
            bar.SetActiveTabInt(3);
            Engine.Step(1);
            var keys = panel.GetComponentInChildren<SettingControllerHandler>();
            var bind = Array.Find(Game.Get<ButtonBindInput[]>(keys, "KeyboardButtons"), b => b.name == BindDirection);
            Game.Click(bind.GetComponent<Button>());
            Engine.Step(1);
            Minigames.Tap((KeyCode)Enum.Parse(typeof(KeyCode), BindKey));
            var reserved = Game.Settings.transform.Find("ReservedKeyDialog");
            Console.WriteLine("[host] settings: " + BindDirection + " on the keyboard panel, key " + BindKey + ": " + (reserved.gameObject.activeSelf
                ? "refused (" + reserved.GetComponentInChildren<Text>().text + ")" : "bound " + bind.bindInfo.keyCode));
            if (reserved.gameObject.activeSelf)
                Game.Click(reserved.Find("Ok").GetComponent<Button>());
            Apply(apply);
            Console.WriteLine("[host] settings: Apply; " + Reads());
        }
        if (ResetAndApply)
        {
            Game.Click(panel.transform.Find("Reset").GetComponent<Button>());
            Apply(apply);
            Console.WriteLine("[host] settings: Reset, Apply; " + Reads());
        }
        for (int t = 0; t < Tabs.Length; t++)
        {
            bar.SetActiveTabInt(t);
            Engine.Step(1);
            var shown = new List<string>();
            for (int i = 0; i < Keys.Length; i++)
                if (TabOf[i] == t)
                    shown.Add(Keys[i] + " " + Game.Settings.componentHandler.GetIComponent(Keys[i]).Value);
            foreach (var bind in panel.GetComponentsInChildren<ButtonBindInput>())
                shown.Add(bind.name + " " + (bind.bindInfo.isAxis ? bind.bindInfo.AxisName : bind.bindInfo.keyCode.ToString()));
            Console.WriteLine("[host] settings, " + Tabs[t] + ": " + string.Join(", ", shown));
        }
        Console.WriteLine("[host] settings: language " + GameSetting.Language + "; " + Reads());
        Console.WriteLine("[host] settings: backer reward button " + (Misc.BackerButton.gameObject.activeInHierarchy ? "shown" : "hidden"));
        Game.Click(back);
    }

    /// <summary>Apply, then Return on the "changes saved" notice's Ok once it has the focus, as a player answers it.</summary>
    static void Apply(Button apply)
    {
        Game.Click(apply);
        Engine.Step(1);
        Game.PressAction("Confirm");
    }

    /// <summary>The keys the battle reads for the four directions, and the keys on Rewired's keyboard maps that the world's
    /// movement reads.</summary>
    static string Reads()
    {
        var battle = new List<string>();
        for (int code = 0; code < Directions.Length; code++)
            battle.Add(Directions[code] + " " + Game.Settings.GetbattleKeyCode(code));
        var world = new List<string>();
        foreach (string action in new[] { "Vertical", "Horizontal" })
            foreach (var map in Game.Settings.ControlPlayer.controllers.maps.ButtonMapsWithAction(Rewired.ControllerType.Keyboard, action, false))
                world.Add(action + (map.axisContribution == Rewired.Pole.Positive ? "+ " : "- ") + map.keyCode);
        return "the battle reads " + string.Join(", ", battle) + "; the world reads " + string.Join(", ", world);
    }

    /// <summary>
    /// The backer reward button of the settings screen (host/Misc.cs builds it) goes to the tab bar, which shows it only
    /// on the title; until then it is hidden, as the scene keeps it.
    /// </summary>
    public static void SetBackerButton(GameSettingHandler handler, GameObject button)
    {
        button.SetActive(false);
        CancelLeaves(button, handler);
        Game.Set(Game.Get<GameObject>(handler, "GameSettingObj").GetComponent<TopTabBarSeting>(), "BackerPasswordButton", button);
    }

    /// <summary>Cancel on a control of the screen (not a bind button, which takes any key) leaves it as Back does (the
    /// scene's CustomEventTrigger entries).</summary>
    static void CancelLeaves(GameObject control, GameSettingHandler handler)
    {
        var trigger = control.AddComponent<CustomEventTrigger>();
        trigger.ChgEventType = BaseEnum.EventType.OnCancel;
        trigger.Event = new UnityEngine.Events.UnityEvent();
        trigger.Event.AddListener(handler.Exit);
    }

    /// <summary>The battle's key binding panels: a bind button per direction for the keyboard and for the pad.</summary>
    static SettingControllerHandler BattleKeys(Transform tab, Text info)
    {
        var keys = Game.UI("BattleKeys", tab).AddComponent<SettingControllerHandler>();
        keys.UseThis = true;
        keys.SaveToInputManager = true;
        Game.Set(keys, "controllerFor", ControllerFor.Battle);
        foreach (InputMode mode in new[] { InputMode.KeyboardAndMouse, InputMode.Gamepad })
        {
            bool pad = mode == InputMode.Gamepad;
            var panel = Game.UI(pad ? "GamepadPanel" : "KeyboardPanel", keys.transform);
            panel.SetActive(!pad);
            var buttons = new ButtonBindInput[Directions.Length];
            for (int i = 0; i < buttons.Length; i++)
            {
                var button = Game.Button(Directions[i].ToString(), panel.transform);
                button.transform.localPosition = new Vector3(0f, -60f * (i + 1), 0f);
                button.image = button.GetComponent<Image>();
                Game.Label("Key", button.transform);
                var bind = buttons[i] = button.gameObject.AddComponent<ButtonBindInput>();
                bind.bindInfo = new BindInfo { controlType = Directions[i], inputMode = mode, AxisName = string.Empty };
                Game.Set(bind, "InfoText", info);
                Game.Set(bind, "controllerHandler", keys);
                Game.Set(bind, "inputType", mode);
                if (pad)
                    Game.Set(bind, "AllAxisData", PadAxes());
                button.onClick.AddListener(bind.OnPress);
            }
            if (pad)
            {
                // The two directions of one stick axis are paired, each pointing at the other.
                for (int i = 0; i < buttons.Length; i++)
                    buttons[i].gameObject.AddComponent<SetOppositeAxis>().Other = buttons[i ^ 1];
            }
            Game.Set(keys, pad ? "GamepadPanel" : "KeyboardPanel", panel);
            Game.Set(keys, pad ? "GamepadButtons" : "KeyboardButtons", buttons);
        }
        return keys;
    }

    /// <summary>The pad axes that a pad bind button probes (the names TeamUtility's pad axes go by).</summary>
    static Array PadAxes()
    {
        Type type = typeof(ButtonBindInput).GetNestedType("AxisData", System.Reflection.BindingFlags.NonPublic);
        Array axes = Array.CreateInstance(type, 8);
        for (int a = 0; a < axes.Length; a++)
        {
            object axis = Activator.CreateInstance(type, true);
            type.GetField("AxisName").SetValue(axis, "joy_0_axis_" + a);
            axes.SetValue(axis, a);
        }
        return axes;
    }

    /// <summary>The tab bar on the panel: per tab what gets the focus, the parents it remembers it in, and the last
    /// controls above the bottom buttons.</summary>
    static void TabBar(GameObject panel, Text info, GameObject[] tabs, GameObject[] controls, SettingControllerHandler keys,
        Dropdown[] dropdowns, Button[] bottom)
    {
        var bar = panel.AddComponent<TopTabBarSeting>();
        Type selectType = typeof(TopTabBarSeting).GetNestedType("Select", System.Reflection.BindingFlags.NonPublic);
        Array selects = Array.CreateInstance(selectType, tabs.Length);
        var keyboard = Game.Get<ButtonBindInput[]>(keys, "KeyboardButtons");
        var gamepad = Game.Get<ButtonBindInput[]>(keys, "GamepadButtons");
        for (int t = 0; t < tabs.Length; t++)
        {
            var inTab = Array.FindAll(controls, c => c.transform.parent == tabs[t].transform);
            var parents = new List<GameObject> { tabs[t] };
            var last = new List<GameObject> { inTab[inTab.Length - 1] };
            if (t == 3)
            {
                parents.Add(keyboard[0].transform.parent.gameObject);
                parents.Add(gamepad[0].transform.parent.gameObject);
                last.Add(keyboard[keyboard.Length - 1].gameObject);
                last.Add(gamepad[gamepad.Length - 1].gameObject);
            }
            object select = Activator.CreateInstance(selectType, true);
            selectType.GetField("DisplayTextInfo").SetValue(select, true);
            selectType.GetField("things").SetValue(select, new Selectable[] { inTab[0].GetComponent<Button>() });
            selectType.GetField("PanelParent").SetValue(select, parents.ToArray());
            selectType.GetField("BottomObject").SetValue(select, last.ToArray());
            selects.SetValue(select, t);
        }
        Game.Set(bar, "TextInfo", info.gameObject);
        Game.Set(bar, "SelectedThing", selects);
        Game.Set(bar, "TabObject", tabs);
        Game.Set(bar, "AllDropdown", dropdowns);
        Game.Set(bar, "BottomButton", bottom);
    }
}
