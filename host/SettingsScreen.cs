// The settings screen that the first scene keeps (GameSettingHandler and the controls it reads, in the order of its
// componentHandler.Keys), wired as the scene file wires it. The title and the pause menu open it with Activate.
using System.Collections.Generic;
using Calberix.GameSettings;
using UnityEngine;
using UnityEngine.UI;

public static class SettingsScreen
{
    /// <summary>The option ids, in the order GameSettingHandler reads Keys[0..11].</summary>
    public static readonly string[] Keys =
    {
        "RandomActPosition", "OneButtonAct", "FullScreen", "VideoResolution", "VideoQuality",
        "MusicVolume", "SoundVolume", "VoiceVolume", "ControllerPreset", "Vsync", "Language", "MouseSupport"
    };

    public static GameSettingHandler Build(Transform canvas, GameplayInputManager input)
    {
        var root = Game.UI("GameSetting", canvas);
        var panel = Game.UI("Panel", root.transform);
        var info = Game.Label("Info", panel.transform);

        var options = root.AddComponent<OptionComponentHandler>();
        var controls = new List<GameObject>();
        Dropdown resolution = null, quality = null, language = null;
        for (int i = 0; i < Keys.Length; i++)
        {
            string id = Keys[i];
            var go = Game.UI(id, panel.transform);
            controls.Add(go);
            if (i == 3 || i == 4 || i == 10)
            {
                var dropdown = go.AddComponent<Dropdown>();
                var option = go.AddComponent<DropdownOptionComponent>();
                Game.Set(option, "DropdownID", id);
                Game.Set(option, "dropdown", dropdown);
                Game.Set(option, "ThisButton", go.AddComponent<Button>());
                Game.Set(option, "InfoText", info);
                Game.Set(option, "VideoSetting", i != 10);
                if (i == 3) resolution = dropdown;
                else if (i == 4) quality = dropdown;
                else language = dropdown;
            }
            else if (i >= 5 && i <= 7)
            {
                var slider = go.AddComponent<Slider>();
                slider.maxValue = 100f;
                var option = go.AddComponent<SliderOptionComponent>();
                Game.Set(option, "SliderID", id);
                Game.Set(option, "slider", slider);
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
            }
            else
            {
                var option = go.AddComponent<ToggleOptionComponent>();
                Game.Set(option, "ToggleID", id);
                Game.Set(option, "toggle", go.AddComponent<Toggle>());
                Game.Set(option, "InfoText", info);
                Game.Set(option, "VideoSetting", i == 2 || i == 9);
            }
        }
        Game.Set(options, "OptionComponent", controls.ToArray());

        var video = root.AddComponent<VideoSettingHandler>();
        Game.Set(video, "QualityOptionDropdown", quality);
        Game.Set(video, "ResolutionOptionDropdown", resolution);
        var languages = root.AddComponent<LanguageSettingHandler>();
        Game.Set(languages, "LanguageOptionDropdown", language);
        languages.AvailableLanguages = new List<Language>(Game.Languages);

        var presets = root.AddComponent<ControllerPreset>();
        Game.Set(presets, "GameplayInputManager", input);
        var optionInput = root.AddComponent<SetOptionInput>();

        var dialogObject = Game.UI("SaveSettingDialog", root.transform);
        var dialog = dialogObject.AddComponent<SaveSettingDialog>();
        var dialogPanel = Game.UI("Panel", dialogObject.transform);
        dialogPanel.SetActive(false);
        Game.Set(dialog, "Panel", dialogPanel);
        Game.Set(dialog, "NoButton", Game.Button("No", dialogPanel.transform));
        Game.Set(dialog, "ApplySettingButton", Game.Button("Apply", dialogPanel.transform));
        Game.Set(dialog, "TimeText", Game.Label("Time", dialogPanel.transform));
        Game.Set(dialog, "CountDownStart", 10);

        var reservedObject = Game.UI("ReservedKeyDialog", root.transform);
        var reserved = reservedObject.AddComponent<ReservedKeyDialog>();
        Game.Set(reserved, "Text", Game.Label("Text", reservedObject.transform));
        Game.Set(reserved, "Button", Game.Button("Ok", reservedObject.transform).gameObject);
        reservedObject.SetActive(false);

        var saved = Game.UI("SaveChangesSuccessfull", root.transform);
        var savedButton = Game.Button("Ok", saved.transform);
        saved.SetActive(false);

        var handler = root.AddComponent<GameSettingHandler>();
        Game.Set(dialog, "SettingHandler", handler);
        Game.Set(handler, "ReservedKeyDialog", reserved);
        handler.componentHandler = options;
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
        return handler;
    }
}
