// The host's --arena option: once a new game has started, the game's teleport takes the party to the arena room (as a
// dialogue sends it), where two NPCs duel (each clash is printed); the leader walks up to the tournament board and
// everything goes on from the keyboard: Return opens the tournament menu and enters the open cup, each battle round is
// fought with the attack (Right, Return, Return) and its results confirmed (the level-up's points on strength with
// Right), the Munerator's words and the reward are confirmed with Return; then the board again, Down to the masters'
// cup that the win opened, and both its rounds. Each step is printed.
using System.Collections;
using Calberix.battle;
using UnityEngine;
using UnityEngine.EventSystems;

public class ArenaDemo : MonoBehaviour
{
    /// <summary>Set by the host's --arena option.</summary>
    public static bool PlayAtStart;

    static void Print(string line)
    {
        System.Console.WriteLine("[host] arena: " + line);
    }

    static bool Calm()
    {
        return Game.InControl() && GlobalGameStatus.Instance.IsStateNormal();
    }

    static double Fact(string name)
    {
        var fact = PartyManager.Instance.WorldInfo.GetFact(name);
        return fact == null ? 0 : fact.Value;
    }

    IEnumerator Start()
    {
        int calm = 0;
        yield return new WaitUntil(() => (calm = Calm() ? calm + 1 : 0) > 30);
        CalberixSharedEvents.Teleport(GameData.ArenaRoom + "," + GameData.ArenaPortal);
        var area = AreaController.Instance;
        yield return new WaitUntil(() => area.CurrPrefab != null && area.CurrPrefab.name == GameData.ArenaRoom && Calm());
        Print("in " + GameData.ArenaRoom + "; the NPCs duel");
        var duel = area.CurrPrefab.GetComponentInChildren<DuelController>();
        Animator a1 = duel.Fighter1.GetComponentInChildren<Animator>(), a2 = duel.Fighter2.GetComponentInChildren<Animator>();
        for (int clash = 1; clash <= 3; clash++)
        {
            yield return new WaitUntil(() => a1.GetInteger("State") >= 4 || a2.GetInteger("State") >= 4);
            Print("duel clash " + clash + ": " + (a1.GetInteger("State") == 5 ? "fighter 2 hits" : a2.GetInteger("State") == 5 ? "fighter 1 hits" : "a draw"));
            yield return new WaitUntil(() => a1.GetInteger("State") == 0 && a2.GetInteger("State") == 0);
        }

        yield return Cup(0);
        yield return Cup(1);
    }

    /// <summary>The board, the cup in the row given (Down to it), its rounds, and its end.</summary>
    IEnumerator Cup(int row)
    {
        var area = AreaController.Instance;
        GameObject leader = area.CurrPlayer, board = area.CurrRoom.transform.Find(MiniGames.TournamentBoard).gameObject;
        // The leader steps away from the board and up to it (the physics sends his reach's enter).
        leader.transform.position = board.transform.position - 5 * board.transform.forward;
        yield return null;
        leader.transform.position = board.transform.position - board.transform.forward;
        yield return null;
        yield return Tap(KeyCode.Return);
        var tournament = MiniGames.Tournament;
        yield return new WaitUntil(() => EventSystem.current.currentSelectedGameObject != null
            && EventSystem.current.currentSelectedGameObject.GetComponent<TournamentData>() != null);
        var rows = tournament.TournamentGenerator.ButtonParent;
        var names = new System.Collections.Generic.List<string>();
        for (int i = 0; i < rows.childCount; i++)
            names.Add(rows.GetChild(i).GetComponent<TournamentData>().NameText.text + (rows.GetChild(i).GetComponent<TournamentData>().IsComplete.gameObject.activeSelf ? " (done)" : ""));
        Print("the board lists " + string.Join(", ", names));
        for (int i = 0; i < row; i++)
            yield return Tap(KeyCode.DownArrow);
        string cup = EventSystem.current.currentSelectedGameObject.GetComponent<TournamentData>().NameText.text;
        Print("Return on " + cup + ", then Return on Yes");
        int gold = PartyManager.Instance.Inventory.Gold;
        yield return Tap(KeyCode.Return);
        yield return new WaitUntil(() => EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.GetComponentInParent<PopUpObject>() != null);
        yield return new WaitForSecondsRealtime(0.5f);
        yield return Tap(KeyCode.Return);

        for (int round = 1; ; round++)
        {
            bool won = false;
            yield return Fight(round, w => won = w);
            if (!won)
            {
                yield return new WaitUntil(Calm);
                Print(cup + " lost in round " + round + "; gold " + PartyManager.Instance.Inventory.Gold + " (was " + gold + ")");
                yield break;
            }
            // Back in the arena: the Munerator calls the next round, or speaks after the last.
            DialoguePopUp balloon = null;
            var talk = Game.Get<GameObject>(FindObjectOfType<CalberixDialogueGUI>(), "DialogueWindow");
            string next = (round + 1).ToString();
            yield return new WaitUntil(() => ((balloon = FindObjectOfType<DialoguePopUp>()) != null && balloon.DialogueText.text.Contains(next)) || talk.activeInHierarchy);
            if (talk.activeInHierarchy)
                break;
            Print("the Munerator: " + balloon.DialogueText.text + "; Return");
            yield return new WaitForSecondsRealtime(0.5f);
            yield return Tap(KeyCode.Return);
        }
        Print("the Munerator speaks; Return");
        yield return Tap(KeyCode.Return);
        yield return new WaitUntil(() => MiniGames.Tournament.RewardUIHolder.activeInHierarchy);
        Print(cup + " won: gold " + PartyManager.Instance.Inventory.Gold + " (was " + gold + "), " + GameData.TestCupFact + " " + Fact(GameData.TestCupFact) + "; Return");
        yield return Tap(KeyCode.Return);
        yield return new WaitUntil(Calm);
    }

    /// <summary>A round's battle, attacking each turn; a win's results and level-up confirmed.</summary>
    IEnumerator Fight(int round, System.Action<bool> result)
    {
        yield return new WaitUntil(() => Battle.Instance != null && Battle.Instance.Controller != null && Battle.Instance.Controller.phase == BattlePhase.Command);
        BattleController controller = Battle.Instance.Controller;
        Battler hero = Battle.Instance.charList[0], foe = Battle.Instance.encounterList[0];
        Print("round " + round + " against " + foe.Character._ID);
        while (controller.phase != BattlePhase.ResultScreen && controller.phase != BattlePhase.EndLose)
        {
            if (controller.phase == BattlePhase.Command)
            {
                yield return new WaitForSecondsRealtime(0.5f);
                Print("turn " + controller.ITurn + ": leader " + hero.Health.Value + " HP, " + foe.Character._ID + " " + foe.Health.Value + " HP; Right, Return, Return");
                yield return Tap(KeyCode.RightArrow);
                yield return Tap(KeyCode.Return);
                yield return Tap(KeyCode.Return);
                yield return new WaitUntil(() => controller.phase != BattlePhase.Command);
            }
            yield return null;
        }
        result(controller.phase == BattlePhase.ResultScreen);
        if (controller.phase == BattlePhase.EndLose)
            yield break;
        var results = Battle.Instance.ResultScreen.GetComponentInChildren<ResultScreenController>();
        yield return new WaitUntil(results.IsAnimationFinished);
        Print("round " + round + " won; Return");
        yield return new WaitForSecondsRealtime(0.5f);
        yield return Tap(KeyCode.Return);
        var character = (Calberix.core.MainCharacter)hero.Character;
        if (character.AttributePoint > 0)
        {
            Print("level-up: " + character.AttributePoint + " points; Right on strength for each, Return, Return");
            yield return new WaitUntil(() => EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.name == "STR");
            for (int points = character.AttributePoint; points > 0; points--)
                yield return Tap(KeyCode.RightArrow);
            yield return Tap(KeyCode.Return);
            yield return new WaitForSecondsRealtime(0.5f);
            yield return Tap(KeyCode.Return);
            Print("level-up: strength " + character.BaseBattleAttributes[Calberix.core.Attribute.STR]);
        }
    }

    /// <summary>A key held through the next frame and let go.</summary>
    static IEnumerator Tap(KeyCode key)
    {
        Input.Press(key);
        yield return null;
        yield return null;
        Input.Release(key);
        yield return null;
    }
}
