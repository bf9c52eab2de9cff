/*
 * Drives the settings screen as a player would, from the title's Settings button or the pause
 * menu's, by clicks, taps and held keys. The helpers reach the screen's panel, its options by id
 * and its key-binding buttons, switch tabs with E, and make the pad the last-used controller.
 * Applying settings writes the settings file, and StartAtTitle restarts the game so the tests can
 * check what was read back. The tests cover the language and gameplay options, video changes that
 * must be confirmed, volumes, key and pad bindings with their refusals and swaps, and the battle
 * input read directly.
 */
using System;
using System.IO;
using Calberix.GameSettings;
using Rewired;
using TeamUtility.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Settings and key binding: the settings screen that Game.Boot keeps, opened as the player opens it (the
/// title's Settings button, the pause menu's).
/// </summary>
public class SettingsTests : GameTest
{
    public SettingsTests()
    {
        // The constructor runs before every test, so each one starts with English stored as the
        // language preference.
        PlayerPrefs.SetInt("Language", (int)Language.ENGLISH);
    }

    /// <summary>The title's Settings button; the tab bar gives the first control the focus a frame later.</summary>
    static void OpenFromTitle()
    {
        // Two frames pass because the tab bar gives the first control the focus a frame after the
        // click; the panel must be active by then.
        Game.Click(TitleSceneController.Instance.SettingGameButton);
        Engine.Step(2);
        Assert.True(Panel.activeInHierarchy);
    }

    static GameObject Panel
    {
        // Game.Get reads the member of that name from the settings object, here the root of the
        // screen's panel.
        get { return Game.Get<GameObject>(Game.Settings, "GameSettingObj"); }
    }

    static Button Named(string name)
    {
        // Finds a direct child of the panel by name, such as Apply, Back or Reset, and returns its
        // Button.
        return Panel.transform.Find(name).GetComponent<Button>();
    }

    static T Option<T>(string id) where T : Component
    {
        // GetIComponent returns the option registered under that id as an interface. It is cast to
        // Component to reach the option's object and the requested component on it.
        return ((Component)Game.Settings.componentHandler.GetIComponent(id)).GetComponent<T>();
    }

    static ButtonBindInput[] BindButtons(bool pad)
    {
        // One handler holds both sets of binding buttons. pad picks the gamepad array, and false
        // picks the keyboard array, whose index 0 starts on UpArrow and index 1 on DownArrow.
        var keys = Panel.transform.Find("Controls/BattleKeys").GetComponent<SettingControllerHandler>();
        return Game.Get<ButtonBindInput[]>(keys, pad ? "GamepadButtons" : "KeyboardButtons");
    }

    /// <summary>The next-tab button, pressed the given number of times.</summary>
    static void NextTab(int times)
    {
        // Each tap of E moves one tab along. The tests use one tap for the video tab, two for the
        // audio tab and three for the controls tab. A frame is stepped after the taps so the new
        // tab is in place.
        for (int i = 0; i < times; i++)
            Minigames.Tap(KeyCode.E);
        Engine.Step(1);
    }

    /// <summary>A pad is plugged in and its button pressed: the pad is the controller used last.</summary>
    static void UsePad()
    {
        // The joystick is connected to both Rewired and InputAdapter before its first button is
        // tapped, and that tap makes the pad the last-used controller.
        ReInput.ConnectJoystick("Xbox Controller");
        InputAdapter.ConnectJoystick("Xbox Controller");
        Minigames.Tap(KeyCode.JoystickButton0);
    }

    static string SettingsFile
    {
        // The file the settings are written to, checked for existence to tell whether an Apply has
        // saved.
        get { return Path.Combine(CalberixBackend.SavePath, "Setting", "GameSetting.gd"); }
    }

    [Fact]
    public void SettingsAppliedFromTheTitleAreKeptForTheNextStart()
    {
        StartAtTitle();
        OpenFromTitle();
        // The language option opens as a dropdown. Game.Languages gives the position of French in
        // its list, that toggle is selected, and Submit picks it.
        Game.Click(Option<Button>("Language"));
        var list = Option<Transform>("Language").Find("Dropdown/Dropdown List/Content");
        list.GetChild(Game.Languages.IndexOf(Language.FRENCH)).GetComponent<Toggle>().Select();
        EventSystem.current.Submit();
        Game.Click(Named("Apply"));

        // The saved message confirmed (Return), the screen is left with Cancel (Backspace) as with Back, the focus on the
        // title's Settings button; reopened, it shows the language chosen, and applying another option keeps it.
        Engine.Step(1);
        // Return confirms the saved message, after which the focus must be back on Apply.
        Minigames.Tap(KeyCode.Return);
        Assert.Same(Named("Apply").gameObject, EventSystem.current.currentSelectedGameObject);
        // Backspace is Cancel and leaves the screen the way Back does, putting the focus back on
        // the title's Settings button.
        Minigames.Tap(KeyCode.Backspace);
        Assert.False(Panel.activeSelf);
        Assert.Same(TitleSceneController.Instance.SettingGameButton.gameObject, EventSystem.current.currentSelectedGameObject);
        OpenFromTitle();
        Assert.Equal(Game.Languages.IndexOf(Language.FRENCH), Option<Transform>("Language").GetComponentInChildren<Dropdown>().value);
        // Clicking RandomActPosition flips it. It is false after the restart, so the click turned
        // it off.
        Game.Click(Option<Button>("RandomActPosition"));
        NextTab(3);
        Option<Button>("ControllerPreset").Select();
        // Holding Right on the focused ControllerPreset option steps the preset along. After the
        // restart it reads 2.
        Minigames.Hold(KeyCode.RightArrow, 0.25f);
        Game.Click(Named("Apply"));
        Assert.True(File.Exists(SettingsFile));

        // Restarting at the title reloads the saved file, so every value checked here comes from
        // disk and not from the open screen.
        StartAtTitle();
        Assert.Equal(2, GameSetting.ControllerPreset);
        Assert.False(GameSetting.RandomActPosition);
        Assert.Equal("TimedHitS", GameSetting.GetTimedHitOneButton());
        Assert.Equal(Language.FRENCH, GameSetting.Language);
        OpenFromTitle();
        Assert.False((bool)Game.Settings.componentHandler.GetIComponent("RandomActPosition").Value);
        Assert.Equal(Game.Languages.IndexOf(Language.FRENCH), Option<Transform>("Language").GetComponentInChildren<Dropdown>().value);
        NextTab(3);
        Assert.Equal(2, (int)Game.Settings.componentHandler.GetIComponent("ControllerPreset").Value);
        // With preset 2, the controls tab shows the Preview3 image.
        Assert.True(Panel.transform.Find("Controls/Previews/Preview3").gameObject.activeSelf);
    }

    /// <summary>What Rewired's Horizontal action (the world's movement) reads while the key is held.</summary>
    static float Horizontal(KeyCode key)
    {
        // The key is held for one frame so Rewired can read it, then released and stepped again so
        // it no longer counts in the next read.
        UnityEngine.Input.Press(key);
        Engine.Step(1);
        float value = Game.Settings.ControlPlayer.GetAxis("Horizontal");
        UnityEngine.Input.Release(key);
        Engine.Step(1);
        return value;
    }

    [Fact]
    public void AKeyBoundAndAppliedIsWhatTheBattleAndTheWorldReadAtOnceAndAfterARestartUntilReset()
    {
        StartAtTitle();
        OpenFromTitle();
        NextTab(3);
        // Keyboard binding index 2 holds LeftArrow until Reset. Clicking it and stepping a frame
        // puts the button in listening mode, so the A tapped next becomes its key.
        Game.Click(BindButtons(false)[2].GetComponent<Button>());
        Engine.Step(1);
        Minigames.Tap(KeyCode.A);
        Game.Click(Named("Apply"));
        Assert.Equal(KeyCode.A, Game.Settings.GetbattleKeyCode(2));
        // The battle key and the world's Horizontal action must both follow the binding: A reads
        // -1, and LeftArrow, no longer bound, reads 0.
        Assert.Equal(-1f, Horizontal(KeyCode.A));
        Assert.Equal(0f, Horizontal(KeyCode.LeftArrow));

        StartAtTitle();
        Assert.True(Game.NewGameFromTitle());
        Assert.Equal(KeyCode.A, Game.Settings.GetbattleKeyCode(2));
        var leader = AreaController.Instance.CurrPlayer.transform;
        Vector3 start = leader.position;
        // After the restart, the leader must stand still while LeftArrow is held and move while A
        // is held, so the saved binding also reaches world movement.
        Minigames.Hold(KeyCode.LeftArrow, 0.5f);
        Assert.Equal(start, leader.position);
        Minigames.Hold(KeyCode.A, 0.2f);
        Assert.NotEqual(start, leader.position);

        // Reset on the pause menu's settings, applied, brings the arrow back to the battle and the world.
        Game.PressAction("Pause");
        Game.Click(UnityEngine.Object.FindObjectOfType<PauseMenuController>().SettingsButton);
        Engine.Step(2);
        // Reset has no effect on its own; only Apply makes the restored LeftArrow the key for the
        // battle and the world.
        Game.Click(Named("Reset"));
        Game.Click(Named("Apply"));
        Assert.Equal(KeyCode.LeftArrow, Game.Settings.GetbattleKeyCode(2));
        Assert.Equal(-1f, Horizontal(KeyCode.LeftArrow));
        Assert.Equal(0f, Horizontal(KeyCode.A));
    }

    [Fact]
    public void AVideoChangeIsOnlyTriedAndRefusingItRestoresTheSavedValue()
    {
        StartAtTitle();
        OpenFromTitle();
        // One tab on is the video tab. The gameplay panel is hidden and the focus is on
        // FullScreen.
        NextTab(1);
        Assert.False(Panel.transform.Find("Gameplay").gameObject.activeSelf);
        Assert.Same(Option<Button>("FullScreen").gameObject, EventSystem.current.currentSelectedGameObject);
        Game.Click(Option<Button>("FullScreen"));
        Game.Click(Named("Apply"));

        // The fullscreen change is only tried: both the setting and the screen are off, nothing is
        // written to disk, and a dialog asks whether to keep it.
        Assert.False(GameSetting.FullScreen);
        Assert.False(UnityEngine.Screen.fullScreen);
        Assert.False(File.Exists(SettingsFile));
        var dialog = Game.Settings.transform.Find("SaveSettingDialog/Panel");
        Assert.True(dialog.gameObject.activeSelf);

        // Answering No restores fullscreen, which was on before, and leaves no pending video
        // change.
        Game.Click(dialog.Find("No").GetComponent<Button>());
        Assert.True(GameSetting.FullScreen);
        Assert.True(UnityEngine.Screen.fullScreen);
        Assert.False(Game.Settings.componentHandler.IsVideoMakeChange());
    }

    [Fact]
    public void AnUnreadableSettingsFileIsReplacedByTheDefaults()
    {
        Game.Boot();
        // Puts contents the loader cannot parse in place of the settings file, then changes
        // ControllerPreset in memory to show that the next boot does not keep it.
        CalberixBackend.Instance.SaveSetting("Setting", "GameSetting.gd", "True_False");
        GameSetting.ControllerPreset = 1;

        // Engine.Reset and a fresh Boot start the game again, and one frame lets the settings
        // load.
        Engine.Reset();
        Game.Boot();
        Engine.Step(1);

        // The load falls back to the defaults (preset 0) and writes them back, so the file then
        // holds exactly GetStringData's text.
        Assert.Equal(0, GameSetting.ControllerPreset);
        Assert.Equal(GameSetting.GetStringData(), CalberixBackend.Instance.LoadSetting("Setting", "GameSetting.gd"));
    }

    [Fact]
    public void AKeyBindingRefusesAReservedKeyAndTakesAKeyFromTheDirectionThatHeldIt()
    {
        StartAtTitle();
        OpenFromTitle();
        NextTab(3);
        var buttons = BindButtons(false);
        Assert.True(buttons[0].gameObject.activeInHierarchy);
        Assert.Equal(KeyCode.UpArrow, buttons[0].bindInfo.keyCode);

        Game.Click(buttons[1].GetComponent<Button>());
        Engine.Step(1);
        // Escape is a reserved key. The binding keeps DownArrow and a dialog opens in its place.
        Minigames.Tap(KeyCode.Escape);
        Assert.Equal(KeyCode.DownArrow, buttons[1].bindInfo.keyCode);
        var reserved = Game.Settings.transform.Find("ReservedKeyDialog");
        Assert.True(reserved.gameObject.activeSelf);
        // A frame passes before Ok is clicked, after which the focus goes back to the binding
        // button that was being set.
        Engine.Step(1);
        Game.Click(reserved.Find("Ok").GetComponent<Button>());
        Assert.Same(buttons[1].gameObject, EventSystem.current.currentSelectedGameObject);

        Game.Click(buttons[1].GetComponent<Button>());
        Engine.Step(1);
        // UpArrow is already bound to index 0. Taking it for index 1 clears index 0 to
        // KeyCode.None, so one key never serves two directions.
        Minigames.Tap(KeyCode.UpArrow);
        Assert.Equal(KeyCode.UpArrow, buttons[1].bindInfo.keyCode);
        Assert.Equal(KeyCode.None, buttons[0].bindInfo.keyCode);
    }

    [Fact]
    public void ABoundKeyShowsTheNameTheKeyTableGivesIt()
    {
        // StartAtTitle lets the test add to the game's data first. The key table's entry for
        // UpArrow gives the name the binding button shows.
        StartAtTitle(db => db.KeyCodeData.AddValue(new KeyCodeTranslate { KeyCode = KeyCode.UpArrow, KeyName = "Up" }));
        OpenFromTitle();
        NextTab(3);
        Assert.Equal("Up", BindButtons(false)[0].GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void WithThePadUsedLastThePadBindingsShowAndTakeOnlyPadInputs()
    {
        StartAtTitle();
        UsePad();
        OpenFromTitle();
        NextTab(3);
        // The pad used last makes the controls tab show the pad binding buttons and hide the
        // keyboard ones.
        Assert.Equal(InputMode.Gamepad, GameplayInputManager.Instance.activeController);
        var buttons = BindButtons(true);
        Assert.True(buttons[0].gameObject.activeInHierarchy);
        Assert.False(BindButtons(false)[0].gameObject.activeInHierarchy);
        // Pad binding index 3 starts on JoystickButton1, and index 2 takes it over later.
        Assert.Equal(KeyCode.JoystickButton1, buttons[3].bindInfo.keyCode);

        // A keyboard key and a push inside the dead zone are passed over; a full push takes the axis and its pair.
        Game.Click(buttons[0].GetComponent<Button>());
        Engine.Step(1);
        // Return is a keyboard key and 0.2 on the axis is inside the dead zone, so neither
        // replaces index 0's JoystickButton3.
        Minigames.Tap(KeyCode.Return);
        UnityEngine.Input.SetAxis("joy_0_axis_1", 0.2f);
        Engine.Step(1);
        Assert.Equal(KeyCode.JoystickButton3, buttons[0].bindInfo.keyCode);
        Assert.False(buttons[0].bindInfo.isAxis);
        // A full push to -0.9 binds the axis with a negative sign, and the paired direction at
        // index 1 gets the same axis with the positive sign. The axis is set back to 0 only after
        // two frames, so the capture sees the push.
        UnityEngine.Input.SetAxis("joy_0_axis_1", -0.9f);
        Engine.Step(2);
        UnityEngine.Input.SetAxis("joy_0_axis_1", 0f);
        Assert.True(buttons[0].bindInfo.isAxis);
        Assert.Equal("joy_0_axis_1", buttons[0].bindInfo.AxisName);
        Assert.False(buttons[0].bindInfo.isPositive);
        Assert.Equal("joy_0_axis_1", buttons[1].bindInfo.AxisName);
        Assert.True(buttons[1].bindInfo.isPositive);

        // A pad button held by another direction moves over.
        Game.Click(buttons[2].GetComponent<Button>());
        Engine.Step(1);
        Minigames.Tap(KeyCode.JoystickButton1);
        Assert.Equal(KeyCode.JoystickButton1, buttons[2].bindInfo.keyCode);
        Assert.Equal(KeyCode.None, buttons[3].bindInfo.keyCode);

        // Back on the keyboard, the screen opens with the keyboard's bindings.
        Game.Click(Named("Back"));
        Minigames.Tap(KeyCode.Return);
        OpenFromTitle();
        NextTab(3);
        Assert.Equal(InputMode.KeyboardAndMouse, GameplayInputManager.Instance.activeController);
        Assert.True(BindButtons(false)[0].gameObject.activeInHierarchy);
    }

    [Fact]
    public void APadBindingTakesTheAxisPushedFurthestWhateverItsSign()
    {
        StartAtTitle();
        UsePad();
        OpenFromTitle();
        NextTab(3);
        var buttons = BindButtons(true);
        Game.Click(buttons[0].GetComponent<Button>());
        Engine.Step(1);
        // Both axes move at once. The capture must pick the larger magnitude, axis 0 at 0.9 over
        // axis 1 at 0.5, and keep its sign, so the binding ends negative.
        UnityEngine.Input.SetAxis("joy_0_axis_0", -0.9f);
        UnityEngine.Input.SetAxis("joy_0_axis_1", 0.5f);
        Engine.Step(2);
        UnityEngine.Input.SetAxis("joy_0_axis_0", 0f);
        UnityEngine.Input.SetAxis("joy_0_axis_1", 0f);
        Assert.Equal("joy_0_axis_0", buttons[0].bindInfo.AxisName);
        Assert.False(buttons[0].bindInfo.isPositive);
    }

    [Fact]
    public void ABattleDirectionIsDownOnlyOnItsFirstFrameOnTheKeyboardAndOnThePad()
    {
        StartAtTitle();
        var input = GameplayInputManager.Instance;
        // Holding UpArrow makes Forward down for the first frame only, and sets the battle's
        // Vertical axis to 1. The next frame, still held, is no longer a down.
        UnityEngine.Input.Press(KeyCode.UpArrow);
        Engine.Step(1);
        Assert.True(input.GetButtonDown(ControlType.Forward, ControllerFor.Battle));
        Assert.False(input.GetButtonDown(ControlType.Backward, ControllerFor.Battle));
        Assert.Equal(1f, input.GetAxis(AxisType.Vertical, ControllerFor.Battle));
        Engine.Step(1);
        Assert.False(input.GetButtonDown(ControlType.Forward, ControllerFor.Battle));
        UnityEngine.Input.Release(KeyCode.UpArrow);
        // Switching to LeftArrow drops Vertical to 0 and sets Horizontal to -1.
        UnityEngine.Input.Press(KeyCode.LeftArrow);
        Engine.Step(1);
        Assert.Equal(0f, input.GetAxis(AxisType.Vertical, ControllerFor.Battle));
        Assert.Equal(-1f, input.GetAxis(AxisType.Horizontal, ControllerFor.Battle));
        UnityEngine.Input.Release(KeyCode.LeftArrow);

        // The settings screen, opened and left with the pad, puts the battle input on the pad.
        UsePad();
        OpenFromTitle();
        Game.Click(Named("Back"));
        UnityEngine.Input.Press(KeyCode.JoystickButton3);
        Engine.Step(1);
        Assert.True(input.GetButton(ControlType.Forward, ControllerFor.Battle));
        Assert.True(input.GetButtonDown(ControlType.Forward, ControllerFor.Battle));
        Engine.Step(1);
        Assert.False(input.GetButtonDown(ControlType.Forward, ControllerFor.Battle));
        Assert.Equal(1f, input.GetAxisRaw(AxisType.Vertical, ControllerFor.Battle));
        UnityEngine.Input.Release(KeyCode.JoystickButton3);
        Engine.Step(1);
        Assert.False(input.GetButton(ControlType.Forward, ControllerFor.Battle));
    }

    [Fact]
    public void AVolumeMovedWithTheStickIsHeardAtOnceAndUndoneWhenLeavingWithoutApplying()
    {
        StartAtTitle();
        OpenFromTitle();
        NextTab(2);
        var music = Option<SliderOptionComponent>("MusicVolume");
        // Two tabs on is the audio tab. The music slider has the focus and reads 100.
        Assert.Equal(100f, (float)music.Value);
        Assert.Same(music.gameObject, EventSystem.current.currentSelectedGameObject);

        // A step every 0.2 s of holding: two steps of 10 in half a second.
        Minigames.Hold(KeyCode.LeftArrow, 0.5f);
        Assert.Equal(80f, GameSetting.Volume[0], 3);
        Assert.Equal(80f, AkSoundEngine.RTPCValue("BGM").Value, 3);
        Assert.True(music.IsMadeChange);

        // Back without Apply undoes the change, putting both the setting and the BGM parameter
        // back to 100 and returning to the title's canvas.
        Game.Click(Named("Back"));
        Assert.False(Panel.activeSelf);
        Assert.True(TitleSceneController.Instance.MainCanvas.activeSelf);
        Assert.Equal(100f, GameSetting.Volume[0]);
        Assert.Equal(100f, AkSoundEngine.RTPCValue("BGM").Value);
    }

    [Fact]
    public void ThePauseMenuOpensTheSameScreenWithoutTheBackerButton()
    {
        StartAtTitle();
        OpenFromTitle();
        // The backer button shows only when the screen is opened from the title; from the pause
        // menu it is hidden.
        Assert.True(Misc.BackerButton.gameObject.activeInHierarchy);
        Game.Click(Named("Back"));
        Assert.True(Game.NewGameFromTitle());

        Game.PressAction("Pause");
        var pause = UnityEngine.Object.FindObjectOfType<PauseMenuController>();
        Game.Click(pause.SettingsButton);
        Engine.Step(2);
        Assert.True(Panel.activeInHierarchy);
        Assert.False(pause.Panel.activeSelf);
        Assert.False(Misc.BackerButton.gameObject.activeInHierarchy);

        // Backspace leaves the settings screen for the pause panel, with the focus back on its
        // Settings button.
        Minigames.Tap(KeyCode.Backspace);
        Assert.True(pause.Panel.activeSelf);
        Assert.Same(pause.SettingsButton.gameObject, EventSystem.current.currentSelectedGameObject);

        // Exit to Title asks first: Right goes to No beside Yes, and Return keeps the game.
        Minigames.Tap(KeyCode.DownArrow);
        Minigames.Tap(KeyCode.Return);
        // Down then Return picks Exit to Title. RunUntil waits up to 120 frames for its
        // confirmation to focus Yes, and Right then Return answers No.
        Assert.True(Engine.RunUntil(() => EventSystem.current.currentSelectedGameObject.name == "Yes", 120));
        Minigames.Tap(KeyCode.RightArrow);
        Minigames.Tap(KeyCode.Return);
        Assert.Same(pause.ExitTitleButton.gameObject, EventSystem.current.currentSelectedGameObject);
        // The confirmation is refused, so the focus goes back to the Exit to Title button and the
        // world scene stays loaded.
        Assert.Equal(WorldScene.Name, Game.SceneName);
    }
}
