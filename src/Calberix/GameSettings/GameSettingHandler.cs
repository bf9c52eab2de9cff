/*
 * Runs the settings screen. It loads saved gameplay and controller settings into the static
 * GameSetting and mirrors them onto the option widgets held by componentHandler. On Apply it reads
 * the widgets back, writes the setting files, and pushes the bindings to the Rewired player and
 * the preset components. Widgets are addressed by position in componentHandler.Keys: 0–2 are
 * toggles, 3–4 the video indices, 5–7 the three volumes, 8 the controller preset, 9 vsync, 10
 * language and 11 mouse support. A changed video option sends Apply through a trial that
 * SaveSettingDialog confirms; otherwise everything is saved at once.
 */
using UnityEngine;
using TeamUtility.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using System.Linq;

namespace Calberix.GameSettings
{
    /// <summary>
    /// Pairs a key that rebinding may not take with the language key of the function it already
    /// serves, which ReservedKeyDialog shows.
    /// </summary>
    [Serializable]
    public class ReservedKey
    {
        public KeyCode Code;
        public string Function;
    }

    public class GameSettingHandler : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake; SetControllerIconPreview reads ControlPlayer through it.
        /// </summary>
        public static GameSettingHandler Instance;

        [SerializeField]
        private ReservedKeyDialog ReservedKeyDialog;
        [SerializeField]
        private ReservedKey[] ReservedKeys;
        /// <summary>
        /// Built in Start from ReservedKeys; two entries with the same Code make Dictionary.Add
        /// throw there.
        /// </summary>
        private Dictionary<KeyCode, ReservedKey> reservedKeyLookup;
        
        public OptionComponentHandler componentHandler;

        /// <summary>
        /// When true, SetControllerPreset also copies the keyboard battle directions into the
        /// Rewired Vertical and Horizontal maps through SaveDirections.
        /// </summary>
        public bool SaveDirectionToInputManager;

        [SerializeField]
        private SettingControllerHandler[] settingControllerHandler;

        [SerializeField]
        private GameObject GameSettingObj;

        [SerializeField]
        private VideoSettingHandler videoHandler;

        public LanguageSettingHandler languageHandler;

        [SerializeField]
        private SaveSettingDialog SaveSettingDialog;

        [SerializeField]
        private GameObject SaveChangesSuccessfull;

        [SerializeField]
        private UnityEngine.UI.Text ApplyText;

        [SerializeField]
        private UnityEngine.UI.Button SaveChangesSuccessfullButton;

        /// <summary>
        /// True between Activate and Close; Exit acts only while it is set.
        /// </summary>
        public bool SettingActive;
        private bool AnyBindActive;

        /// <summary>
        /// Callback passed to Activate and invoked by Close with no null check, so Activate has to
        /// run before the first Close.
        /// </summary>
        private Action OnExit;

        [SerializeField]
        private GameplayInputManager GameplayInputManager;

        [SerializeField]
        private ControllerPreset ControllerPreset;

        [SerializeField]
        private SetOptionInput SetOptionInput;
        private bool languageChanged = false;
        private bool languageSet = false;

        public Player ControlPlayer;

        /// <summary>
        /// Fills the quality, resolution and language options and loads the component data before
        /// LoadSetting writes the saved values into those widgets. The video settings are applied
        /// only after that load.
        /// </summary>
        private void Awake()
        {
            Instance = this;

            // Rewired player 0 is the player whose maps this screen reads and rewrites.
            ControlPlayer = ReInput.players.GetPlayer(0);

            videoHandler.SetQualityOption();
            videoHandler.SetResolutionOption();
            languageHandler.SetLanguageOption();
            languageSet = false;
            componentHandler.LoadData();
            LoadSetting();
            videoHandler.ApplySetting();

            SaveChangesSuccessfullButton.onClick.AddListener(()=> 
            {
                DisableSaveChangeSuccessfull();
            });
        }

        /// <summary>
        /// Passes true for keyboard and mouse and false for any other active input mode, so the key
        /// comes from the matching row set.
        /// </summary>
        public string GetBattleKey(int code)
        {
            return GameSetting.GetBattleController(code, GameplayInputManager.activeController == InputMode.KeyboardAndMouse ? true : false);
        }

        public KeyCode GetbattleKeyCode(int code)
        {
            return GameSetting.GetBattleControllerKeyCode(code, GameplayInputManager.activeController == InputMode.KeyboardAndMouse ? true : false);
        }

        public KeyCode GetArcheryBattleKeyCode(int code)
        {
            return GameSetting.GetArcheryBattleKeyCode(code, GameplayInputManager.activeController == InputMode.KeyboardAndMouse ? true : false);
        }

        /// <summary>
        /// Hides the settings panel at scene start.
        /// </summary>
        void Start()
        {
            GameSettingObj.SetActive(false);
            reservedKeyLookup = new Dictionary<KeyCode, ReservedKey>();
            foreach (ReservedKey reservedKey in ReservedKeys)
            {
                reservedKeyLookup.Add(reservedKey.Code, reservedKey);
            }
        }

        /// <summary>
        /// Reloads the saved settings on every open, so any widget edits left from a previous
        /// session that were never applied are replaced by the file contents.
        /// </summary>
        public void Activate(Action OnExit)
        {
            this.OnExit = OnExit;

            SettingActive = true;

            GameplayInputManager.AddChangeControllerListener();
            SetOptionInput.AddChangeControllerListener();

            GameSettingObj.SetActive(true);

            LoadSetting();
        }

        /// <summary>
        /// Besides answering, this opens ReservedKeyDialog for a reserved key, pointed back at the
        /// button that asked.
        /// </summary>
        public bool isReservedKeyCode(KeyCode code,GameObject button)
        {
            if (reservedKeyLookup.ContainsKey(code))
            {
                ReservedKeyDialog.Enable(reservedKeyLookup[code].Code, reservedKeyLookup[code].Function, button);
                return true;
            }

            return false;
        }

        public bool CheckAnyBind()
        {
            return false;
        }

        /// <summary>
        /// Leaving without applying reverts everything. LoadGameplay(false) rereads the file
        /// without raising ChangeController, resetControllerView redraws the binding panels, and
        /// LoadSound restores volumes that the sliders may have changed live.
        /// </summary>
        public void Exit()
        {
            AnyBindActive = false;

            if (SettingActive && !AnyBindActive)
            {
                LoadGameplay(false);
                resetControllerView();
                LoadSound();
                Close();
            }
        }

        /// <summary>
        /// Plays the cancel sound and hands control back through OnExit.
        /// </summary>
        public void Close()
        {
            SettingActive = false;

            GameSettingObj.SetActive(false);
            WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Cancel);
            OnExit();
        }

        /// <summary>
        /// Any changed video option triggers the confirm-or-revert trial; all other changes are
        /// saved straight away.
        /// </summary>
        public void ApplyButton()
        {
            if (componentHandler.IsVideoMakeChange())
            {
                ApplyForTemp();
            }
            else
            {
                ApplyAll();
            }
        }

        /// <summary>
        /// Applies the widget values and the controller presets without writing either file.
        /// SaveSettingDialog then decides whether they are kept.
        /// </summary>
        private void ApplyForTemp()
        {
            LoadDataFromUI();
            ApplySetting();
            SaveControl(false);
            this.SaveSettingDialog.StartDialog();
            WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Confirm);
        }

        /// <summary>
        /// Saves GameSetting as it stands without rereading the widgets, so it relies on an earlier
        /// LoadDataFromUI, such as the one in ApplyForTemp.
        /// </summary>
        public void SaveAll()
        {
            SaveGameplay();
            SaveControl(true);
            componentHandler.SetNotMakeChange();
        }

        /// <summary>
        /// LoadDataFromUI comes first so the save carries the widget values. ApplySetting runs
        /// after the save and sets languageChanged by comparing the language widget with
        /// GameSetting.Language, which LoadDataFromUI does not touch. That flag chooses the success
        /// message.
        /// </summary>
        private void ApplyAll()
        {
            LoadDataFromUI();
            SaveGameplay();
            SaveControl(true);
            ApplySetting();
            componentHandler.SetNotMakeChange();
            EventManager.Instance.TriggerEvent(new DisplayPopupOnSettingEvent(true));
            SaveChangesSuccessfull.SetActive(true);

            if (languageChanged)
            {
                ApplyText.text = CalberixBackend.Instance.GetLanguageData("L_ChangesSuccess2", true);
            }
            else
            {
                ApplyText.text = CalberixBackend.Instance.GetLanguageData("L_ChangesSuccess", true);
            }

            // The success button is selected one frame later by SelectButton.
            StartCoroutine(SelectButton(SaveChangesSuccessfullButton));
            WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Confirm);
        }

        private void DisableSaveChangeSuccessfull()
        {
            EventManager.Instance.TriggerEvent(new DisplayPopupOnSettingEvent(false));
        }

        /// <summary>
        /// Only sets GameSetting.Language; it neither saves the setting nor calls
        /// ApplyLanguageSetting.
        /// </summary>
        public void ApplyLanguageFirstTime()
        {
            // Key 10 holds the language dropdown, whose value is an index into AvailableLanguages.
            GameSetting.Language = languageHandler.AvailableLanguages[componentHandler.getValueInt(componentHandler.Keys[10])];
            WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Confirm);
        }

        /// <summary>
        /// Waits one frame, then selects the button.
        /// </summary>
        IEnumerator SelectButton(UnityEngine.UI.Button btn)
        {
            yield return null;
            btn.Select();
        }

        /// <summary>
        /// Puts defaults into GameSetting and the widgets and clears the change flags, but writes
        /// no file; an Apply or Exit follows.
        /// </summary>
        public void ResetAll()
        {
            Resetter();
            componentHandler.SetNotMakeChange();
            WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Cancel);
        }

        /// <summary>
        /// Returns the backend's write result for GameSetting serialised as a string.
        /// </summary>
        public bool SaveGameplay()
        {
            if (CalberixBackend.Instance.SaveSetting("Setting", "GameSetting.gd", GameSetting.GetStringData()))
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// The panels' bindings go to GameSetting.Controller and its file, which every later load of the battle rows
        /// reads back (GameSetting.DefaultController), then to the game's input. A video trial (saveToFile false)
        /// keeps them on the panels until the dialog saves or reloads.
        /// </summary>
        private bool SaveControl(bool saveToFile)
        {
            if (saveToFile)
            {
                foreach (SettingControllerHandler setting in settingControllerHandler)
                {
                    // Only panels that are in use and marked SaveToInputManager push their
                    // bindings.
                    if (setting.UseThis && setting.SaveToInputManager)
                    {
                        setting.SetInputManager();
                    }
                }
                ControllerSaveClass data = new ControllerSaveClass();
                data.Controller = GameSetting.Controller;
                if (!CalberixBackend.Instance.SaveController("Setting", "Controller.gd", data))
                {
                    // A failed file write returns false here, before SetControllerPreset, so the
                    // presets are not reapplied.
                    return false;
                }
            }
            SetControllerPreset(saveToFile);

            return true;

        }

        /// <summary>
        /// Rebuilds the battle rows from the default preset before the widgets and panels are
        /// redrawn from them.
        /// </summary>
        private void Resetter()
        {
            GameSetting.DefaultSetting();
            GameSetting.SetBattleController(GameSetting.ControllerPreset);
            SetUIFromData();
            resetControllerView();
        }

        /// <summary>
        /// Reads every widget except language (key 10) into GameSetting; language is handled by
        /// ApplySetting. MouseCompeleteDisable is set to true on each call regardless of any
        /// widget.
        /// </summary>
        private void LoadDataFromUI()
        {
            GameSetting.RandomActPosition = componentHandler.getValueBool(componentHandler.Keys[0]);
            GameSetting.OneButtonAct = componentHandler.getValueBool(componentHandler.Keys[1]);
            GameSetting.FullScreen = componentHandler.getValueBool(componentHandler.Keys[2]);
            GameSetting.VideoResolution = componentHandler.getValueInt(componentHandler.Keys[3]);
            GameSetting.VideoQuality = componentHandler.getValueInt(componentHandler.Keys[4]);
            GameSetting.SetVolume(0, componentHandler.getValueFloat(componentHandler.Keys[5]));
            GameSetting.SetVolume(1, componentHandler.getValueFloat(componentHandler.Keys[6]));
            GameSetting.SetVolume(2, componentHandler.getValueFloat(componentHandler.Keys[7]));
            GameSetting.ControllerPreset = componentHandler.getValueInt(componentHandler.Keys[8]);
            GameSetting.Vsync = componentHandler.getValueBool(componentHandler.Keys[9]);
            GameSetting.MouseSupport = componentHandler.getValueBool(componentHandler.Keys[11]);
            // The cursor shows only when mouse support is on.
            UnityEngine.Cursor.visible = GameSetting.MouseSupport;
            GameSetting.MouseCompeleteDisable = true;
        }

        /// <summary>
        /// Loads the file with the ChangeController event and redraws the widgets. Volumes are
        /// applied a second later through Invoke; each call queues another delayed LoadSound.
        /// </summary>
        public void LoadSetting()
        {
            LoadGameplay(true);
            SetUIFromData();

            Invoke(nameof(LoadSound), 1f);
        }

        private void LoadSound()
        {
            GameSetting.SetVolume(0, GameSetting.Volume[0]);
            GameSetting.SetVolume(1, GameSetting.Volume[1]);
            GameSetting.SetVolume(2, GameSetting.Volume[2]);
        }

        /// <summary>
        /// There are three outcomes. An empty load gives defaults plus the preset. Data that
        /// SetData rejects is saved back at once, and the preset is skipped for that call. Data
        /// that SetData accepts applies the preset.
        /// </summary>
        private void LoadGameplay(bool triggerEventChangeController)
        {
            string defaultGameSetting = CalberixBackend.Instance.LoadSetting("Setting", "GameSetting.gd");
            if (defaultGameSetting.Equals(String.Empty))
            {
                GameSetting.DefaultSetting();
                SetControllerPreset(triggerEventChangeController);
            }
            else if (!GameSetting.SetData(defaultGameSetting))
            {
                SaveGameplay();
            }
            else
            {
                SetControllerPreset(triggerEventChangeController);
            }
        }

        /// <summary>
        /// The preset goes to ControllerPreset first, then to the battle rows and
        /// GameplayInputManager, then optionally to the Rewired direction maps.
        /// </summary>
        private void SetControllerPreset(bool triggerEventChangeController)
        {
            ControllerPreset.SetController(GameSetting.ControllerPreset);
            //Set Battle Controller
            GameSetting.SetBattleController(GameSetting.ControllerPreset);
            GameplayInputManager.SetControllerData();
            if (SaveDirectionToInputManager)
            {
                SaveDirections();
            }

            // Exit passes false, so reverting the settings does not raise a controller change.
            if (triggerEventChangeController)
            {
                SetOptionInput.TriggerChangeController();
            }
        }

        /// <summary>
        /// The keyboard's battle directions (row 2 of GameSetting.Controller: up, down, left, right) go to the keyboard
        /// maps of the Vertical and Horizontal actions, which the world's movement reads, by the poles that
        /// GameSetting.GetArcheryBattleKeyCode reads them by.
        /// </summary>
        private void SaveDirections()
        {
            // Codes map to actions and poles as follows: 0 (up) is Vertical positive, 1 (down)
            // Vertical negative, 2 (left) Horizontal negative and 3 (right) Horizontal positive.
            for (int code = 0; code < 4; code++)
            {
                Pole pole = code == 0 || code == 3 ? Pole.Positive : Pole.Negative;
                foreach (ActionElementMap element in ControlPlayer.controllers.maps.ButtonMapsWithAction(Rewired.ControllerType.Keyboard, code < 2 ? "Vertical" : "Horizontal", false))
                {
                    if (element.axisContribution == pole)
                    {
                        // Reusing the element id replaces the existing map entry instead of adding
                        // a second key to the same pole.
                        element.controllerMap.ReplaceElementMap(new ElementAssignment(GameSetting.GetBattleControllerKeyCode(code, true), ModifierKeyFlags.None, element.actionId, pole, element.id));
                    }
                }
            }
        }

        /// <summary>
        /// Each panel in use resets its controller index and redraws; panels marked
        /// SaveToInputManager also push their bindings.
        /// </summary>
        private void resetControllerView()
        {
            foreach (SettingControllerHandler setting in settingControllerHandler)
            {
                if (setting.UseThis)
                {
                    setting.SetControllerIndex();
                    setting.RefreshControllerView();

                    if (setting.SaveToInputManager)
                    {
                        setting.SetInputManager();
                    }
                }
            }
        }

        /// <summary>
        /// Writes GameSetting into the widgets in the same key order that LoadDataFromUI reads them
        /// back.
        /// </summary>
        private void SetUIFromData()
        {
            componentHandler.GetIComponent(componentHandler.Keys[0]).SetValue(GameSetting.RandomActPosition);
            componentHandler.GetIComponent(componentHandler.Keys[1]).SetValue(GameSetting.OneButtonAct);
            componentHandler.GetIComponent(componentHandler.Keys[2]).SetValue(GameSetting.FullScreen);
            componentHandler.GetIComponent(componentHandler.Keys[3]).SetValue(GameSetting.VideoResolution);
            componentHandler.GetIComponent(componentHandler.Keys[4]).SetValue(GameSetting.VideoQuality);
            componentHandler.GetIComponent(componentHandler.Keys[5]).SetValue(GameSetting.Volume[0]);
            componentHandler.GetIComponent(componentHandler.Keys[6]).SetValue(GameSetting.Volume[1]);
            componentHandler.GetIComponent(componentHandler.Keys[7]).SetValue(GameSetting.Volume[2]);
            componentHandler.GetIComponent(componentHandler.Keys[8]).SetValue(GameSetting.ControllerPreset);
            componentHandler.GetIComponent(componentHandler.Keys[9]).SetValue(GameSetting.Vsync);
            componentHandler.GetIComponent(componentHandler.Keys[11]).SetValue(GameSetting.MouseSupport);
            UnityEngine.Cursor.visible = GameSetting.MouseSupport;
            // Key 10 holds the language dropdown, whose value is an index into AvailableLanguages.
            // languageSet stays false, so this runs on every call.
            if (!languageSet)
            {
                componentHandler.GetIComponent(componentHandler.Keys[10]).SetValue(languageHandler.AvailableLanguages.IndexOf(GameSetting.Language));
                languageSet = false;
            }
        }

        /// <summary>
        /// The language widget's value is an index into AvailableLanguages. For example, a value of
        /// 2 gives AvailableLanguages[2]. That language is applied even when it equals the current
        /// one, and then the video settings are applied.
        /// </summary>
        public void ApplySetting()
        {
            int i = componentHandler.getValueInt(componentHandler.Keys[10]);
            int newLang = (int)languageHandler.AvailableLanguages[i];

            if ((int)GameSetting.Language != newLang)
            {
                languageChanged = true;
            }
            else
            {
                languageChanged = false;
            }

            languageHandler.ApplyLanguageSetting(newLang);
            videoHandler.ApplySetting();
        }

        /// <summary>
        /// Reads the PlayerPrefs int "Language" as a Language value. Without that key it returns
        /// false and leaves GameSetting.Language unchanged.
        /// </summary>
        public bool InitializeLanguage()
        {
            if (PlayerPrefs.HasKey("Language"))
            {
                GameSetting.Language = (Language)PlayerPrefs.GetInt("Language");
                return true;
            }

            return false;
        }
    }
}
