/*
 * Holds the game's settings as static state and converts them to and from storage. GetStringData
 * and SetData turn the general settings into one underscore-joined string and back, and
 * Deserialize reads that string from the backend's settings file; the control grid goes through a
 * separate controller file in DefaultController. GetLanguage reads the language from PlayerPrefs,
 * picks the matching fonts and builds the ID-to-text table. The battle getters read keys from rows
 * 2 and 3 of Controller, which SetBattleController fills for a preset. A short settings string
 * falls back to DefaultSetting and DefaultController.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

using System.Collections;
using TeamUtility.IO;
using Rewired;
using Calberix.GameSettings;

public static class GameSetting
{
    /// <summary>
    /// Strings are KeyCode names; row 2 holds keyboard battle keys with extra fields after a "?",
    /// and row 3 holds gamepad battle buttons.
    /// </summary>
    public static string[,] Controller = new string[6, 14];
    public static bool FullScreen = false;
    public static int VideoQuality = 0;
    public static int VideoResolution = 0;
    public static bool Vsync = false;
    public static bool RandomActPosition = false;
    public static bool OneButtonAct = false;
    public static bool MouseSupport = false;
    public static bool MouseCompeleteDisable = false;
    /// <summary>
    /// Indexed by the type passed to SetVolume; only three slots exist, so types 0 to 2 are valid.
    /// </summary>
    public static float[] Volume = new float[3];

    public static Language Language;
    public static TMP_FontAsset usedAntiHistoryFontAssets;
    public static TMP_FontAsset usedAntiHistoryItalicFontAssets;
    public static TMP_FontAsset usedCharcuterieFontAssets;
    public static TMP_FontAsset usedOptimusPrincepsAssets;
    public static Font usedAntiHistoryFont;
    public static Font usedOptimusPrincepsFont;
    public static Font usedOptimusPrincepsSemiboldFont;

    /// <summary>
    /// Chooses the rows SetBattleController writes and the name GetTimedHitOneButton returns.
    /// </summary>
    public static int ControllerPreset = 0;
    public static int LastSave = 1;


    public static Dictionary<string, string> GetLanguage()
    {
        // Without the PlayerPrefs key, the current Language value is used unchanged and the fonts
        // are not touched.
        if (PlayerPrefs.HasKey("Language"))
        {
            Language = (Language)PlayerPrefs.GetInt("Language");

            //FIND FONT DATA CORESPOND TO LANGUAGE
            FontDataModel found = CalberixBackend.Instance.FontDatas.Find(x => x.Language == Language);
            // With no font entry for the language, the previously chosen fonts stay.
            if (found != null)
            {
                usedAntiHistoryFont = found.UI_AntiHistory;
                usedOptimusPrincepsFont = found.UI_OptimusPrinceps;
                usedOptimusPrincepsSemiboldFont = found.UI_OptimusPrincepsSemiBold;

                usedAntiHistoryFontAssets = found.TMPro_AntiHistory;
                usedAntiHistoryItalicFontAssets = found.TMPro_AntiHistory_italic;
                usedCharcuterieFontAssets = found.TMPro_Charcuterie;
                usedOptimusPrincepsAssets = found.TMPro_OptimusPrinceps;
            }
        }

        Dictionary<string, string> tempDialog = new Dictionary<string, string>();
        // For each database entry the first text in the chosen language is taken and entries
        // without one are left out; a repeated ID logs an error, and the later text replaces the
        // earlier one.
        for (int i = 0; i < CalberixBackend.Instance.CalberixDatabase.LanguageDatabase.Count; i++)
        {
            LanguageData tempDictionary = CalberixBackend.Instance.CalberixDatabase.LanguageDatabase.Get(i);
            foreach (Languages text in tempDictionary.languages)
            {
                if (text.Language == Language)
                {
                    if (tempDialog.ContainsKey(tempDictionary.ID))
                        Debug.LogError("Sudah ada id dialog " + tempDictionary.ID);
                    tempDialog[tempDictionary.ID] = text.Data;
                    break;
                }
            }
        }
        return tempDialog;
    }

    public static string GetStringData()
    {
        // Twelve parts in a fixed order that SetData reads by index, for example
        // True_False_True_1_0_100_100_100_0_1_False_False; Language, MouseCompeleteDisable and the
        // control grid are not included.
        string strSave = "";
        strSave += RandomActPosition.ToString() + "_";
        strSave += OneButtonAct.ToString() + "_";
        strSave += FullScreen.ToString() + "_";
        strSave += VideoQuality.ToString() + "_";
        strSave += VideoResolution.ToString() + "_";
        strSave += Volume[0].ToString() + "_";
        strSave += Volume[1].ToString() + "_";
        strSave += Volume[2].ToString() + "_";
        strSave += ControllerPreset.ToString() + "_";
        strSave += LastSave.ToString() + "_";
        strSave += Vsync.ToString() + "_";
        strSave += MouseSupport.ToString();
        return strSave;
    }

    public static bool SetData(string Data)
    {
        string[] DataPart = Data.Split('_');
        // At least eleven parts are needed. The twelfth, MouseSupport, is optional, so a string
        // without it still loads and keeps the current MouseSupport.
        if (DataPart.Length > 10)
        {
            // The first three flags count as true only for the exact text "True" and read as false
            // for anything else, while the Parse calls below throw on text they cannot read.
            if (DataPart[0].Equals("True"))
            {
                RandomActPosition = true;
            }
            else
            {
                RandomActPosition = false;
            }
            if (DataPart[1].Equals("True"))
            {
                OneButtonAct = true;
            }
            else
            {
                OneButtonAct = false;
            }
            if (DataPart[2].Equals("True"))
            {
                FullScreen = true;
            }
            else
            {
                FullScreen = false;
            }
            Vsync = bool.Parse(DataPart[10]);
            VideoQuality = int.Parse(DataPart[3]);
            VideoResolution = int.Parse(DataPart[4]);
            Volume[0] = float.Parse(DataPart[5]);
            Volume[1] = float.Parse(DataPart[6]);
            Volume[2] = float.Parse(DataPart[7]);
            ControllerPreset = int.Parse(DataPart[8]);
            LastSave = int.Parse(DataPart[9]);
            if (DataPart.Length > 11)
            {
                MouseSupport = bool.Parse(DataPart[11]);
            }
            // The cursor follows MouseSupport after every successful load.
            Cursor.visible = MouseSupport;
            return true;
        }
        // A string of ten or fewer parts, including an empty one, resets both the settings and the
        // controller grid and reports false.
        DefaultSetting();
        DefaultController();
        return false;
    }

    /// <summary>
    /// Reads the settings file back (the text GetStringData wrote); with no file the current
    /// values stay.
    /// </summary>
    public static void Deserialize()
    {
        string data = CalberixBackend.Instance.LoadSetting("Setting", "GameSetting.gd");
        if (data != string.Empty)
        {
            // A short string resets everything to defaults inside SetData.
            SetData(data);
        }
    }

    /// <summary>
    /// MouseCompeleteDisable and LastSave keep their values here.
    /// </summary>
    public static void DefaultSetting()
    {
        FullScreen = true;
        VideoQuality = 1;
        VideoResolution = 0;
        Vsync = false;

        RandomActPosition = true;
        OneButtonAct = false;

        SetVolume(0, 100);
        SetVolume(1, 100);
        SetVolume(2, 100);

        // Language is set only in memory; the PlayerPrefs key is left alone, so the next
        // GetLanguage call still switches to the stored language.
        Language = Language.ENGLISH;

        ControllerPreset = 0;
        MouseSupport = false;
    }

    public static void SetVolume(int type, float value)
    {
        // type must be 0 to 2 to fit Volume, and it is cast to WwiseManager.SoundType for the
        // mixer call.
        Volume[type] = value;
        WwiseManager.Instance.SetSoundVolume((WwiseManager.SoundType)type, 100f, 0);
    }

    /// <summary>
    /// The preset's battle rows, with the bindings applied on the settings screen (its controller file) over them.
    /// </summary>
    public static void DefaultController()
    {
        // The preset rows are written first, but a loaded controller file replaces the whole grid,
        // so they survive only when LoadController returns null.
        SetBattleController(ControllerPreset);
        ControllerSaveClass saved = CalberixBackend.Instance.LoadController("Setting", "Controller.gd");
        if (saved != null)
        {
            Controller = saved.Controller;
        }
    }

    public static void SetBattleController(int preset)
    {
        // All three presets write the same rows, and only the pad type changes the gamepad
        // buttons, swapping what goes to indexes 1 to 3 on a PS4 pad; any other preset value
        // leaves the grid untouched.
        if (preset == 0)
        {
            Controller[2, 0] = KeyCode.UpArrow.ToString() + "?1?0";
            Controller[2, 1] = KeyCode.DownArrow.ToString() + "?0?0";
            Controller[2, 2] = KeyCode.LeftArrow.ToString() + "?0?0";
            Controller[2, 3] = KeyCode.RightArrow.ToString() + "?1?0";

            if (!InputAdapter.IsPs4Controller())
            {
                Controller[3, 0] = KeyCode.JoystickButton3.ToString();
                Controller[3, 1] = KeyCode.JoystickButton0.ToString();
                Controller[3, 2] = KeyCode.JoystickButton2.ToString();
                Controller[3, 3] = KeyCode.JoystickButton1.ToString();
            }
            else
            {
                Controller[3, 0] = KeyCode.JoystickButton3.ToString();
                Controller[3, 1] = KeyCode.JoystickButton1.ToString();
                Controller[3, 2] = KeyCode.JoystickButton0.ToString();
                Controller[3, 3] = KeyCode.JoystickButton2.ToString();
            }
        }
        else if (preset == 1)
        {
            Controller[2, 0] = KeyCode.UpArrow.ToString() + "?1?0";
            Controller[2, 1] = KeyCode.DownArrow.ToString() + "?0?0";
            Controller[2, 2] = KeyCode.LeftArrow.ToString() + "?0?0";
            Controller[2, 3] = KeyCode.RightArrow.ToString() + "?1?0";

            if (!InputAdapter.IsPs4Controller())
            {
                Controller[3, 0] = KeyCode.JoystickButton3.ToString();
                Controller[3, 1] = KeyCode.JoystickButton0.ToString();
                Controller[3, 2] = KeyCode.JoystickButton2.ToString();
                Controller[3, 3] = KeyCode.JoystickButton1.ToString();
            }
            else
            {
                Controller[3, 0] = KeyCode.JoystickButton3.ToString();
                Controller[3, 1] = KeyCode.JoystickButton1.ToString();
                Controller[3, 2] = KeyCode.JoystickButton0.ToString();
                Controller[3, 3] = KeyCode.JoystickButton2.ToString();
            }
        }
        else if (preset == 2)
        {
            Controller[2, 0] = KeyCode.UpArrow.ToString() + "?1?0";
            Controller[2, 1] = KeyCode.DownArrow.ToString() + "?0?0";
            Controller[2, 2] = KeyCode.LeftArrow.ToString() + "?0?0";
            Controller[2, 3] = KeyCode.RightArrow.ToString() + "?1?0";

            if (!InputAdapter.IsPs4Controller())
            {
                Controller[3, 0] = KeyCode.JoystickButton3.ToString();
                Controller[3, 1] = KeyCode.JoystickButton0.ToString();
                Controller[3, 2] = KeyCode.JoystickButton2.ToString();
                Controller[3, 3] = KeyCode.JoystickButton1.ToString();
            }
            else
            {
                Controller[3, 0] = KeyCode.JoystickButton3.ToString();
                Controller[3, 1] = KeyCode.JoystickButton1.ToString();
                Controller[3, 2] = KeyCode.JoystickButton0.ToString();
                Controller[3, 3] = KeyCode.JoystickButton2.ToString();
            }
        }
    }
     
    public static string GetBattleController(int code, bool keyboard)
    {
        if (keyboard)
        {
            // The key name is the text before the first "?", so "UpArrow?1?0" gives "UpArrow".
            return Controller[2, code].Split('?')[0];
        }
        else
        {
            string key = Controller[3, code];
            // Gamepad buttons map to letters by button number whatever pad is attached; any other
            // stored value gives an empty string.
            if (key == KeyCode.JoystickButton3.ToString()) return "Y";
            if (key == KeyCode.JoystickButton0.ToString()) return "A";
            if (key == KeyCode.JoystickButton2.ToString()) return "X";
            if (key == KeyCode.JoystickButton1.ToString()) return "B";
            return string.Empty;
        }
    }

    static KeyCode GetKeycode(string key)
    {
        // Compares the name with every KeyCode value in turn; an unmatched or null string gives
        // KeyCode.None.
        foreach (KeyCode vKey in System.Enum.GetValues(typeof(KeyCode)))
        {
            if (key == vKey.ToString())
            {
                return vKey;
            }
        }
        return KeyCode.None;
    }

    public static KeyCode GetBattleControllerKeyCode(int code, bool keyboard)
    {
        if (keyboard)
        {
            return GetKeycode(Controller[2, code].Split('?')[0]);
        }
        else
        {
            return GetKeycode(Controller[3, code]);
        }
    }

    public static KeyCode GetArcheryBattleKeyCode(int code, bool keyboard)
    {
        if (keyboard)
        {
            // Codes 0 and 1 use the Vertical action and 2 and 3 use Horizontal, with 0 and 3 on
            // the positive pole, matching the Up, Down, Left, Right order of row 2. The key comes
            // from the player's Rewired keyboard maps, not the Controller grid, and the first
            // element on the wanted pole wins.
            string actionName = code < 2 ? "Vertical" : "Horizontal";
            IEnumerable<ActionElementMap> ElementMaps = GameSettingHandler.Instance.ControlPlayer.controllers.maps.ButtonMapsWithAction(Rewired.ControllerType.Keyboard, actionName, false);
            bool isPositive = code == 0 || code == 3 ? true : false;
            foreach (ActionElementMap element in ElementMaps)
            {
                bool thisPositive = element.axisContribution == Pole.Positive ? true : false;
                if (thisPositive == isPositive)
                {
                    return element.keyCode;
                }
            }
            // Reached when no element is on the wanted pole; the keyboard path then gives
            // KeyCode.None.
            Debug.LogError("ERROR, GET BATTLE KEYCODE CANNOT BE FOUND");
            return KeyCode.None;
        }
        else
        {
            return GetKeycode(Controller[3, code]);
        }
    }

    public static string GetTimedHitOneButton()
    {
        // Gamepad names depend on preset and pad type, with presets 0 and 2 sharing one pair;
        // keyboard names depend only on preset, and a keyboard preset outside 0 to 2 gives an
        // empty string.
        if (GameplayInputManager.Instance.activeController == Calberix.GameSettings.InputMode.Gamepad)
        {
            if (ControllerPreset == 0 || ControllerPreset == 2)
            {
                return InputAdapter.IsPs4Controller() ? "TimedHitPS41" : "TimedHitXbox0";
            }
            return InputAdapter.IsPs4Controller() ? "TimedHitPS42" : "TimedHitXbox1";
        }
        else
        {
            if (ControllerPreset == 0)
            {
                return "TimedHitEnter";
            }
            if (ControllerPreset == 1)
            {
                return "TimedHitK";
            }
            if (ControllerPreset == 2)
            {
                return "TimedHitS";
            }
        }
        return string.Empty;
    }
}
