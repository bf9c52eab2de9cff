// The host's --play option: a player at the keyboard for the minigame that a host's dialogue starts (the --minigame N
// option's talk, or the keys'), for the minigames that keys alone play in the host (fencing, knife throwing, fishing,
// the monster arena, the shopping game). He reads what the screen shows (the foe's spot, the fencer's stance, the item
// the one to follow held), answers well for a while to score, then badly (or not at all) till the game is lost,
// confirms its notes with Return, and after it the result and the high scores with Return, and No to playing again.
// Each key is printed.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MinigamePlayer : MonoBehaviour
{
    /// <summary>Set by the host's --play option.</summary>
    public static bool PlayAtStart;

    /// <summary>The good answers before the player stops playing well.</summary>
    const int GoodAnswers = 3;

    static void Print(string line)
    {
        System.Console.WriteLine("[host] player: " + line);
    }

    IEnumerator Start()
    {
        // The game that a host's dialogue starts (the --minigame option's talk, or the keys').
        MiniGameType? game = null;
        EventManager.Instance.AddListener<PlayMiniGameEvent>(e => game = game ?? e.type);
        yield return new WaitUntil(() => game != null);
        yield return new WaitForSecondsRealtime(3f);
        switch (game.Value)
        {
            case MiniGameType.KniveThrowing: yield return Archery(); break;
            case MiniGameType.Fencing: yield return Fencing(); break;
            case MiniGameType.Fishing: yield return Fishing(); break;
            case MiniGameType.BattleArena: yield return Brawl(); break;
            case MiniGameType.BuyThing: yield return Shopping(); break;
            default: Print("no keyboard player for " + game); break;
        }
        yield return Results();
    }

    /// <summary>The notes after the game: Return on the result, Return on the high scores, No (Right, Return) to playing again.</summary>
    IEnumerator Results()
    {
        var result = Game.Get<MiniGameResult>(MiniGames.Menu, "Result");
        yield return new WaitUntil(() => UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == Game.Get<Button>(result, "ToHighscoreButton").gameObject);
        yield return Tap(KeyCode.Return, "the result (score " + Game.Get<Text>(result, "ScoreText").text + ", trade points " + Game.Get<Text>(result, "TrainingPointText").text + "): ");
        var info = Game.Get<MiniGameInfo>(MiniGames.Menu, "Info");
        yield return new WaitUntil(() => UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == Game.Get<Button>(info.GetComponent<MiniGameEnd>(), "EndButton").gameObject);
        var rows = info.GetComponentsInChildren<MiniGameLeaderboardItem>().Select(r => string.Join(" ", new[] { "Rank", "Name", "Score" }.Select(f => Game.Get<Text>(r, f).text)));
        yield return Tap(KeyCode.Return, "the high scores (" + string.Join(", ", rows) + "): ");
        yield return new WaitUntil(() => UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject?.GetComponentInParent<PopUpObject>() != null);
        yield return new WaitForSecondsRealtime(0.5f);
        yield return Tap(KeyCode.RightArrow, "play again? ");
        yield return Tap(KeyCode.Return, "No: ");
    }

    /// <summary>Throws at the foe's spot while the round waits for a throw; after the good throws, at a bystander's.</summary>
    IEnumerator Archery()
    {
        var game = Minigames.Archery;
        int throws = 0;
        while (game.gameObject.activeInHierarchy && !game.isGameover)
        {
            yield return null;
            if (game.gamePhases != PhasesArchery.ONNORMAL)
                continue;
            var field = Game.Get<List<ArcheryTargetStatus>>(game, "TargetOnField");
            bool foe = throws++ < GoodAnswers;
            int spot = field.FindIndex(t => (t.Dis >= 0) == foe);
            if (spot < 0)
                continue;
            yield return Tap(Minigames.ArcheryKeys[spot], (foe ? "the foe's spot: " : "a bystander's spot: "));
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Lets each cast's meter run (a small fish bites), then presses the prompted arrow as the marker crosses the
    /// perfect zone till the fish is landed; after the good casts, leaves the bar to run out.
    /// </summary>
    IEnumerator Fishing()
    {
        var game = Minigames.Fishing;
        Transform marker = game.transform.Find("Canvas/TurnBar/Marker"), perfect = game.transform.Find("Canvas/TurnBar/Zones/Perfect");
        float half = ((RectTransform)perfect).sizeDelta.x / 2f;
        for (int casts = 0; game.gameObject.activeInHierarchy && !game.isGameOver; casts++)
        {
            yield return new WaitUntil(() => marker.gameObject.activeInHierarchy || game.isGameOver);
            if (casts >= GoodAnswers)
            {
                Print("leaves the bar to run out");
                yield return new WaitUntil(() => game.isGameOver);
                break;
            }
            while (marker.gameObject.activeInHierarchy && !game.isGameOver)
            {
                yield return new WaitUntil(() => !marker.gameObject.activeInHierarchy || Mathf.Abs(marker.position.x - perfect.position.x) <= half);
                if (marker.gameObject.activeInHierarchy)
                    yield return Tap(Minigames.FishingKeys[game.RandomButtonId], "the prompted arrow on the perfect zone: ");
                yield return new WaitForSeconds(0.4f);
            }
        }
    }

    /// <summary>
    /// Turns to the monster that comes near (the arrows toward it, stepping up to it) and slashes (Space) till it falls,
    /// the sword's hit box coming down on it; after the good kills, lays down the sword and the monsters fell the brawler.
    /// </summary>
    IEnumerator Brawl()
    {
        var arena = Minigames.Arena;
        for (int kills = 0; kills < GoodAnswers && arena.gameObject.activeInHierarchy; kills++)
        {
            var brawler = arena.GetComponentInChildren<BEU_Player>();
            BEU_Enemy monster = null;
            yield return new WaitUntil(() => !arena.gameObject.activeInHierarchy || brawler.Dead
                || (monster = arena._EnemyOnField.Find(m => !m.Dead && (m.transform.position - brawler.transform.position).magnitude < 2.5f)) != null);
            if (monster == null)
                yield break;
            while (!monster.Dead && !brawler.Dead)
            {
                yield return Face(brawler, monster.transform);
                yield return Tap(KeyCode.Space, "a slash at the " + monster.name + ": ");
                yield return new WaitForSeconds(BrawlerClips.SwingLength);
            }
        }
        Print("lays down the sword");
    }

    /// <summary>Holds the arrows toward the monster (as the camera shows it) till the brawler faces it within a stride.</summary>
    public static IEnumerator Face(BEU_Player brawler, Transform monster)
    {
        var held = new List<KeyCode>();
        for (int frame = 0; frame < 30; frame++)
        {
            Vector3 way = monster.position - brawler.transform.position;
            way.y = 0f;
            if (way.magnitude < 1.8f && Vector3.Angle(brawler.transform.forward, way) < 20f)
                break;
            Vector3 input = Quaternion.Inverse(Quaternion.LookRotation(brawler.CamLookForward, Vector3.up)) * way.normalized;
            var keys = new List<KeyCode>();
            if (input.x > 0.38f) keys.Add(KeyCode.RightArrow);
            if (input.x < -0.38f) keys.Add(KeyCode.LeftArrow);
            if (input.z > 0.38f) keys.Add(KeyCode.UpArrow);
            if (input.z < -0.38f) keys.Add(KeyCode.DownArrow);
            foreach (var key in held.Except(keys)) Input.Release(key);
            foreach (var key in keys.Except(held)) Input.Press(key);
            held = keys;
            yield return null;
        }
        foreach (var key in held) Input.Release(key);
        if (held.Count > 0)
            Print("turns to the " + monster.name + ": " + string.Join("+", held));
        yield return null;
    }

    /// <summary>Answers the foe's stance with the move that beats it, later with the one it beats; notes confirmed.</summary>
    IEnumerator Fencing()
    {
        KeyCode[] moves = { KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.DownArrow };
        yield return new WaitUntil(() => Minigames.FencingArea.MinigameBattle != null && Minigames.FencingArea.MinigameBattle.activeInHierarchy);
        var duel = Minigames.Fencing;
        int turn = 0;
        while (duel.gameObject.activeInHierarchy)
        {
            yield return null;
            yield return Confirm();
            if (Game.Get<object>(duel, "currState").ToString() != "Preparation" || !Game.Get<bool>(duel, "enemyAttackChoiced"))
                continue;
            int foe = Game.Get<int>(duel, "enemyAttack");
            bool win = turn++ < GoodAnswers;
            yield return Tap(moves[win ? (foe + 2) % 3 : (foe + 1) % 3], win ? "the move that beats the stance: " : "the move it beats: ");
            yield return new WaitUntil(() => !duel.gameObject.activeInHierarchy || Game.Get<object>(duel, "currState").ToString() != "Preparation");
        }
    }

    /// <summary>Picks the item that the one to follow held, remembered from the flash; then lets the answers time out.</summary>
    IEnumerator Shopping()
    {
        KeyCode[] directions = { KeyCode.UpArrow, KeyCode.LeftArrow, KeyCode.DownArrow, KeyCode.RightArrow };
        var game = MiniGames.Shopping;
        var panel = Game.Get<GameObject>(Game.Get<ShoppingGameInputPanel>(game, "InputPanel"), "InputPanel");
        int picks = 0;
        while (game.gameObject.activeInHierarchy)
        {
            yield return null;
            yield return Confirm();
            if (!panel.activeInHierarchy || picks >= GoodAnswers)
                continue;
            var rounds = Game.Get<List<ShoppingGame.Round>>(game, "Rounds");
            var shown = rounds[Game.Get<int>(game, "CurrRound")].Rounds[Game.Get<int>(game, "inputIndex")];
            Sprite remembered = shown.Grids.First(g => g.State == ShoppingGame.GridState.True).ItemIcon;
            int slot = System.Array.FindIndex(Game.Get<Image[]>(game, "InputImages"), image => image.sprite == remembered);
            picks++;
            yield return Tap(directions[slot], "the item the mother held: ");
            yield return new WaitWhile(() => panel.activeInHierarchy && game.gameObject.activeInHierarchy);
        }
    }

    /// <summary>Return on a note (a pop-up with its button in focus), as the player reads it.</summary>
    static IEnumerator Confirm()
    {
        var selected = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        if (selected == null || selected.GetComponentInParent<PopUpObject>() == null)
            yield break;
        yield return new WaitForSecondsRealtime(0.5f);
        yield return Tap(KeyCode.Return, "the note \"" + selected.GetComponentInParent<PopUpObject>().GetComponentInChildren<Text>().text + "\": ");
    }

    static IEnumerator Tap(KeyCode key, string why)
    {
        Print(why + key);
        Input.Press(key);
        yield return null;
        yield return null;
        Input.Release(key);
        yield return null;
    }
}
