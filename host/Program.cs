// The start: plays the Unity player's part. It boots the game (Game.Boot), loads the splash and runs frames, printing
// each scene change and what the scene holds. Options go further through the game's own menus:
//   --frames N     frames to run at most (default 1200)
//   --new-game     confirm the language and press New Game on the title, into the world
//   --load N       open Load Game on the title, Cancel back to the title menu, open it again and load save slot N
//   --console LINE type LINE into the developer console once the world has started (with --new-game or --load)
//   --explore      once the world has started, the leader walks from the start room through the market into the cave and on (Explore)
//   --minigame N   once the world has started, the leader talks to the host of minigame N (MiniGameType: 4 the shopping
//                  game) in the arena room and answers Yes: the host's dialogue starts the game
//   --play         a player at the keyboard scores, then loses the game a host's dialogue starts, and goes through
//                  its result (MinigamePlayer; with --minigame N or with --keys)
//   --talk         once the world has started, talk to Finn twice and answer Yes (with --new-game or --load)
//   --story        once the world has started, the leader steps into the start room's story trigger (with --load)
//   --shop         once the world has started, buy two potions from the shop keeper and use one from the menu
//   --menus        once the world has started, go through the menus and save by hand to slot 1 (MenuTour)
//   --settings     open Settings on the title, print each tab's options, go Back; before the print, with
//                  --language NAME choose and apply NAME, go Back and open Settings again; with --bind DIR KEY rebind
//                  the keyboard panel's direction DIR (Forward, Backward, Left, Right) to KEY and apply; with --reset
//                  press Reset and apply
//   --keys SCRIPT  play a script of key presses from the start (KeyScript: steps such as "until TitleScene; Return";
//                  @FILE reads it from a file, - from standard input a line at a time, as it is typed)
//   --battle       a new game; the party meets the wolf in its den and fights it (BattleDemo)
//   --war NAME     a new game; the war "skirmish" (the arena's board), MW-01 (the soldier at Ostia) or "console" (the
//                  war a --console line's cutscene starts) is played to its end (WarDemo); with --war-lose the ally
//                  falls; a lost war is retried once (Yes), then left (No)
//   --arena        a new game; in the arena room the NPCs duel, and the tournaments are played from the board (ArenaDemo)
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = 1200;
        bool newGame = false;
        int load = -1;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--frames" && i + 1 < args.Length) frames = int.Parse(args[++i]);
            else if (args[i] == "--new-game") newGame = true;
            else if (args[i] == "--load" && i + 1 < args.Length) load = int.Parse(args[++i]);
            else if (args[i] == "--console" && i + 1 < args.Length) Misc.StartLine = args[++i];
            else if (args[i] == "--explore") Explore.Tour = true;
            else if (args[i] == "--minigame" && i + 1 < args.Length) MiniGames.StartGame = int.Parse(args[++i]);
            else if (args[i] == "--play") MinigamePlayer.PlayAtStart = true;
            else if (args[i] == "--talk") Story.TalkAtStart = true;
            else if (args[i] == "--story") Story.TriggerAtStart = true;
            else if (args[i] == "--shop") WorldMenus.ShopAtStart = true;
            else if (args[i] == "--menus") WorldMenus.TourAtStart = true;
            else if (args[i] == "--settings") SettingsScreen.ShowOnTitle = true;
            else if (args[i] == "--language" && i + 1 < args.Length) SettingsScreen.ChooseLanguage = args[++i];
            else if (args[i] == "--bind" && i + 2 < args.Length) { SettingsScreen.BindDirection = args[++i]; SettingsScreen.BindKey = args[++i]; }
            else if (args[i] == "--reset") SettingsScreen.ResetAndApply = true;
            else if (args[i] == "--battle") newGame = BattleDemo.PlayAtStart = true;
            else if (args[i] == "--war" && i + 1 < args.Length) { newGame = true; WarDemo.Play = args[++i]; }
            else if (args[i] == "--war-lose") WarDemo.Lose = true;
            else if (args[i] == "--keys" && i + 1 < args.Length)
            {
                string script = args[++i];
                KeyScript.Script = script.StartsWith("@") ? System.IO.File.ReadAllText(script.Substring(1)) : script;
            }
            else if (args[i] == "--arena") newGame = ArenaDemo.PlayAtStart = true;
        }

        // The saves go under the user's documents folder (CalberixBackend.SavePath), which a player's machine has.
        System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile, Environment.SpecialFolderOption.DoNotVerify), "Documents"));
        Game.Boot();
        if (KeyScript.Script != null)
            Game.Root.AddComponent<KeyScript>();
        Game.LoadScene(SplashScene.Name);
        string scene = null;
        bool acted = false;
        for (int i = 0; i < frames && !Application.quitRequested && !WarDemo.Over; i++)
        {
            Engine.Step(1);
            if (Game.SceneName != scene)
            {
                scene = Game.SceneName;
                acted = false;
                Console.WriteLine("[host] frame " + Time.frameCount + ", " + Time.time.ToString("F2") + " s: scene " + scene + ": " +
                    string.Join(", ", UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects().Select(g => g.name)));
            }
            if (!acted && (newGame || load >= 0 || SettingsScreen.ShowOnTitle) && Game.Fader.IsNormalCondition())
                acted = Act(scene, newGame, load);
        }
        Report();
        return Engine.Exceptions.Count == 0 ? 0 : 1;
    }

    /// <summary>Presses through a scene as a player would; true once done with it.</summary>
    static bool Act(string scene, bool newGame, int load)
    {
        if (scene == SetLanguageScene.Name)
        {
            Console.WriteLine("[host] language: " + Game.Languages[SetLanguageScene.Controller.LanguageOptionDropdown.value]);
            Game.Click(SetLanguageScene.Controller.LanguageButton);
            return true;
        }
        if (scene == TitleScene.Name)
        {
            var title = TitleSceneController.Instance;
            if (SettingsScreen.ShowOnTitle)
                SettingsScreen.Show();
            if (newGame)
            {
                Console.WriteLine("[host] title: New Game");
                Game.Click(TitleScene.NewGameButton);
                return true;
            }
            if (load < 0)
                return true;
            Console.WriteLine("[host] title: Load Game, Cancel");
            Game.Click(title.LoadGameButton);
            Engine.Step(2);
            Game.PressAction("Cancel");
            Console.WriteLine("[host] title: menu shown " + title.MainCanvas.activeSelf + ", focus " + UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
            Console.WriteLine("[host] title: Load Game, slot " + load);
            Game.Click(title.LoadGameButton);
            Engine.Step(2);
            Game.Click(TitleScene.Slot(load).GetComponent<UnityEngine.UI.Button>());
            return true;
        }
        return true;
    }

    static void Report()
    {
        if (PartyManager.Instance != null && PartyManager.Instance._ReadyToPlay && AreaController.Instance != null && AreaController.Instance.CurrPlayer != null)
        {
            var area = AreaController.Instance;
            Console.WriteLine("[host] party leader " + PartyManager.Instance.CharacterParty[0]._ID + " in " + (area.CurrAreaData != null ? area.CurrAreaData.AreaId : "?") +
                " / " + (area.CurrSubAreaData != null ? area.CurrSubAreaData.prefabName : "?") + " at " + area.CurrPlayer.transform.position +
                "; party " + string.Join(", ", PartyManager.Instance.CharacterParty.Select(c => c._ID)) + "; gold " + PartyManager.Instance.Inventory.Gold + "; " + (area.CurrPlayer.activeSelf ? "control " + area.CurrPlayer.GetComponent<PlayerController>().ControllerState : "hidden"));
            Console.WriteLine("[host] scene objects: " + string.Join(", ", UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects().Select(g => g.name)));
        }
        if (System.IO.Directory.Exists(CalberixBackend.SavePath))
            Console.WriteLine("[host] saves in " + CalberixBackend.SavePath + ": " + string.Join(", ", System.IO.Directory.GetDirectories(CalberixBackend.SavePath).Select(System.IO.Path.GetFileName)));
        foreach (var e in Engine.Exceptions)
            Console.WriteLine("[host] script exception: " + e);
        Console.WriteLine("[host] ran " + Time.frameCount + " frames, " + Time.time.ToString("F2") + " s; " + Engine.Exceptions.Count + " script exceptions");
    }
}
