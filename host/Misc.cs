// What the first scene keeps for achievements, the backer reward code and the developer console, built
// from the game's own classes and wired as their code expects:
// - SteamManager, SteamStatsAndAchievements (the stat cache and the achievement list) and SteamScript. Steam is not
//   running (stubs/Steamworks), so the game keeps its progress locally and sends nothing.
// - CalberixCheat, the switches that console commands set.
// - the console window (ConsoleCommand on its own object, the window Container with the command field, where
//   ConsoleInput sits, and the log): the back quote key opens and closes it.
// - the backer reward code entry (BackerRewardController: user name, code, Submit, Close, and its message pop-up)
//   behind a button of the settings screen. The backer tables of the Database stay empty: no code passes.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class Misc
{
    public static ConsoleCommand Console { get; private set; }
    public static BackerRewardController Backer { get; private set; }
    /// <summary>The settings screen's button that opens the backer reward code entry.</summary>
    public static Button BackerButton { get; private set; }
    /// <summary>The host's --console option: a line that the player types into the console once the world has started.</summary>
    public static string StartLine;

    /// <summary>Called by Game.Boot while the kept root is still inactive.</summary>
    public static void Build(Transform canvas, GameObject settingsPanel)
    {
        var steam = new GameObject("SteamManager");
        steam.transform.SetParent(Game.Root.transform, false);
        steam.AddComponent<SteamManager>();
        steam.AddComponent<SteamStatsAndAchievements>();
        steam.AddComponent<SteamScript>();

        Game.Add<CalberixCheat>(Game.Root, "CalberixCheat");

        BuildConsole(canvas);
        BuildBacker(settingsPanel);
        if (StartLine != null)
            Game.Root.AddComponent<TypeAtStart>();
    }

    /// <summary>Types StartLine into the console as a player would: back quote, the line, Return, back quote.</summary>
    class TypeAtStart : MonoBehaviour
    {
        IEnumerator Start()
        {
            yield return new WaitUntil(() => PartyManager.Instance._ReadyToPlay && AreaController.Instance != null
                && AreaController.Instance.CurrPlayer != null && Game.InControl());
            yield return Key(KeyCode.BackQuote);
            Input.Type(StartLine);
            yield return null;
            yield return Key(KeyCode.Return);
            System.Console.WriteLine("[host] console: " + StartLine + ": " + Console.LogText.text.TrimEnd('\n'));
            yield return Key(KeyCode.BackQuote);
        }

        static IEnumerator Key(KeyCode key)
        {
            Input.Press(key);
            yield return null;
            Input.Release(key);
            yield return null;
        }
    }

    static void BuildConsole(Transform canvas)
    {
        var console = Game.UI("Console", canvas);
        Console = console.AddComponent<ConsoleCommand>();
        var container = Game.UI("Container", console.transform);
        container.SetActive(false);
        Console.Container = container;
        Console.Input = Field("Input", container.transform);
        Console.LogText = Game.Label("Log", container.transform);
        var input = Console.Input.gameObject.AddComponent<ConsoleInput>();
        input.ConsoleController = Console;
        input.Input = Console.Input;
    }

    static void BuildBacker(GameObject settingsPanel)
    {
        var window = Game.UI("BackerReward", settingsPanel.transform);
        window.SetActive(false);
        Backer = window.AddComponent<BackerRewardController>();
        Backer.UsernameInputField = Field("Username", window.transform);
        Backer.PasswordInputField = Field("Password", window.transform);
        var popup = Game.UI("Popup", window.transform);
        popup.SetActive(false);
        Backer.PopupPanel = popup;
        Backer.PopupMessage = Game.Label("Message", popup.transform);
        Game.Button("Ok", popup.transform, () => popup.SetActive(false));
        var submit = Game.Button("Submit", window.transform, Backer.Submit);
        var close = Game.Button("Close", window.transform, Backer.Close);
        BackerButton = Game.Button("BackerPasswordButton", settingsPanel.transform, () =>
        {
            window.SetActive(true);
            Backer.UsernameInputField.Select();
        });
        // Laid out beside the settings screen's bottom row, the window's controls one under another; closing hands the
        // focus back to the button.
        close.onClick.AddListener(BackerButton.Select);
        BackerButton.transform.localPosition = new Vector3(240f, -300f, 0f);
        window.transform.localPosition = new Vector3(400f, 0f, 0f);
        Backer.PasswordInputField.transform.localPosition = new Vector3(0f, -60f, 0f);
        submit.transform.localPosition = new Vector3(0f, -120f, 0f);
        close.transform.localPosition = new Vector3(0f, -180f, 0f);
    }

    static InputField Field(string name, Transform parent)
    {
        var field = Game.UI(name, parent).AddComponent<InputField>();
        field.textComponent = Game.Label("Text", field.transform);
        return field;
    }
}
