// The host's --war option: once a new game has started, the game's teleport takes the party to the arena at Ostia,
// and the war is reached as a player reaches it: for "skirmish" the leader interacts with the arena's skirmish board
// and picks the skirmish in its menu; for the war at Ostia (its ID, MW-01) he talks to the soldier there, whose
// dialogue plays the war's cutscene; for "console", the war the --console line starts ("cutscene War/Ostia War"). The
// war is then played on its board with the player's keys: on each of the ally's
// turns the command menu's Arcana (while its points are full), Move, Attack and Defend, then End Turn, the enemy's
// AI playing its own turns. With --war-lose the ally holds back (he only moves and defends). A lost war asks to retry:
// Yes the first time (the war starts again), No the second (for the war at Ostia, the title; for a skirmish, back in
// the arena). Each step is printed.
using System.Collections;
using System.Linq;
using Calberix.War;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WarDemo : MonoBehaviour
{
    /// <summary>Set by the host's --war option: "skirmish", the war's ID or "console"; and --war-lose.</summary>
    public static string Play;
    public static bool Lose;
    /// <summary>Set once the war is over and the party is back (in the world, or on the title).</summary>
    public static bool Over;

    static void Print(string line)
    {
        System.Console.WriteLine("[host] war: " + line);
    }

    static WarStateEnum State { get { return WarInfo.StateController.CurrentState.StateEnum; } }

    /// <summary>Prints what the enemy's AI chooses on its turns.</summary>
    void Update()
    {
        if (WarInfo.StateController == null || WarInfo.StateController.CurrentState.State == null || State == last)
            return;
        last = State;
        var played = WarInfo.TurnController.PlayedCharacter;
        if (played != null && !played.Controllable && (last == WarStateEnum.ChooseMove || last == WarStateEnum.ChooseAttack || last == WarStateEnum.Defend || last == WarStateEnum.ChooseArcana))
            Print("the enemy's AI: " + last + " (AC " + played.AC + ")");
    }

    WarStateEnum last;

    IEnumerator Start()
    {
        DontDestroyOnLoad(gameObject);
        Over = false;
        if (Play == "console")
            Print("the war comes from the console's line (--console)");
        else
            yield return WayIn();
        yield return Wars();
    }

    /// <summary>The way into the war: the arena at Ostia, then its skirmish board or its soldier.</summary>
    IEnumerator WayIn()
    {
        int calm = 0;
        yield return new WaitUntil(() => (calm = Game.InControl() && GlobalGameStatus.Instance.IsStateNormal() ? calm + 1 : 0) > 30);
        CalberixSharedEvents.Teleport(GameData.ArenaRoom + "," + GameData.ArenaPortal);
        var area = AreaController.Instance;
        yield return new WaitUntil(() => area.CurrPrefab != null && area.CurrPrefab.name == GameData.ArenaRoom && Game.InControl() && GlobalGameStatus.Instance.IsStateNormal());
        yield return new WaitForSeconds(1f);
        if (Play == "skirmish")
        {
            Print("the leader interacts with the skirmish board in " + GameData.ArenaRoom);
            yield return Explore.WalkUpTo(area.CurrPrefab.transform.Find("SkirmishBoard"));
            yield return Press("Confirm");
            var skirmish = MiniGames.Skirmish;
            yield return new WaitUntil(() => skirmish.SkirmishUI.activeInHierarchy);
            yield return new WaitForSeconds(0.5f);
            Print("the skirmish menu: " + string.Join(", ", skirmish.ListGenerator.ButtonParent.GetComponentsInChildren<SkirmishData>().Select(d => d.NameText.text)) + "; the first is chosen");
            Game.Click(skirmish.ListGenerator.ButtonParent.GetChild(0).GetComponent<Button>());
            yield return new WaitForSeconds(0.5f);
            EventSystem.current.Submit();
        }
        else
        {
            Print("the leader talks to the " + WarBoard.OstiaSoldier + " in " + GameData.ArenaRoom);
            Dialoguer.events.onTextPhase += Said;
            yield return Explore.WalkUpTo(area.CurrPrefab.transform.Find(WarBoard.OstiaSoldier));
            yield return Press("Confirm");
            yield return new WaitUntil(() => Dialoguer.IsRunning);
            while (Dialoguer.IsRunning)
            {
                yield return new WaitForSeconds(0.5f);
                yield return Press("Confirm");
            }
            Dialoguer.events.onTextPhase -= Said;
        }
    }

    /// <summary>Each war played to its end; a lost one retried once (Yes), then left (No).</summary>
    IEnumerator Wars()
    {
        for (int round = 0; ; round++)
        {
            yield return new WaitUntil(() => WarInfo.StateController != null && WarInfo.WarDataComplete());
            Print("the war " + WarInfo.CurrentWarID + " begins");
            yield return War();
            var end = (EndWarState)WarInfo.StateController.CurrentState.State;
            Print("the war is " + (end.isVictory ? "won" : "lost") + " after " + WarInfo.TurnController.currentTurn + " turns");
            if (end.isVictory)
            {
                // The reward (a skirmish's money and items, a war's treasure) is confirmed until the party is back.
                int gold = PartyManager.Instance.Inventory.Gold, items = PartyManager.Instance.Inventory.GetStackItem(GameData.StartItem);
                for (int i = 0; i < 20 && !(Game.InControl() && GlobalGameStatus.Instance.IsStateNormal()); i++)
                {
                    yield return new WaitForSeconds(1f);
                    if (!Game.InControl())
                        yield return Press("Confirm");
                }
                Print("back in " + AreaController.Instance.CurrPrefab.name + "; gold " + gold + " -> " + PartyManager.Instance.Inventory.Gold + ", "
                    + GameData.StartItem + " " + items + " -> " + PartyManager.Instance.Inventory.GetStackItem(GameData.StartItem));
                Over = true;
                yield break;
            }
            PopUpObject retry = null;
            yield return new WaitUntil(() => (retry = FindObjectsOfType<PopUpObject>().FirstOrDefault(p => p.gameObject.activeInHierarchy)) != null);
            yield return new WaitForSeconds(0.5f);
            Print("retry? " + (round == 0 ? "Yes" : "No"));
            Game.Click(retry.GetComponentsInChildren<Button>()[round == 0 ? 0 : 1]);
            if (round > 0)
            {
                yield return new WaitUntil(() => Game.SceneName == TitleScene.Name || Game.InControl());
                Print(Game.SceneName == TitleScene.Name ? "back on the title" : "back in " + AreaController.Instance.CurrPrefab.name);
                Over = true;
                yield break;
            }
            yield return new WaitUntil(() => WarInfo.StateController == null || State != WarStateEnum.WarEnd);
        }
    }

    static void Said(DialoguerTextData data)
    {
        Print(data.name + ": " + data.text);
    }

    /// <summary>Plays the war to its end: the ally's turns with the keys, the enemy's by its AI.</summary>
    IEnumerator War()
    {
        bool cast = false, moved = false, defended = false;
        while (State != WarStateEnum.WarEnd)
        {
            var played = WarInfo.TurnController.PlayedCharacter;
            if (State != WarStateEnum.Command || played == null || !played.Controllable || !played.turnStarted
                || EventSystem.current.currentSelectedGameObject == null || EventSystem.current.currentSelectedGameObject.GetComponentInParent<WarCommandController>() == null)
            {
                yield return null;
                continue;
            }
            yield return new WaitForSeconds(0.5f);
            WarCharacter enemy = WarInfo.WarParticipant.Participants[WarFaction.Enemy1].Select(m => m.ParticipantObject.GetComponent<WarCharacter>()).First(c => c.Health.Value > 0);
            var commands = Object.FindObjectOfType<WarCommandController>();
            bool Can(WarCommand c) { return commands.CommandButton[(int)c].CommandButton.interactable; }
            bool near = played.CurrentGrid.ParentGrid.GetAttackableGrids(played).Contains(enemy.CurrentGrid.ParentGrid);
            int toward = enemy.transform.position.x > played.transform.position.x ? 1 : -1;
            Print("turn " + WarInfo.TurnController.currentTurn + ": ally " + played.Health.Value + " HP, " + played.Troops + " troops, AC " + played.AC + ", AP " + played.AP
                + "; enemy " + enemy.Health.Value + " HP, " + enemy.Troops + " troops, on grid " + enemy.CurrentGrid.ParentGrid.ID + (near ? " (within reach)" : ""));

            // Arcana once while its points are full; a first move (away from the enemy when it is near), then towards it;
            // the attack while the enemy is near; defend once. Holding back, he only moves and defends.
            WarCommand command;
            if (!Lose && !cast && Can(WarCommand.Arcana) && near) command = WarCommand.Arcana;
            else if (!moved && Can(WarCommand.Move)) command = WarCommand.Move;
            else if (!near && Can(WarCommand.Move)) command = WarCommand.Move;
            else if (!Lose && near && Can(WarCommand.Attack)) command = WarCommand.Attack;
            else if ((Lose || !defended) && Can(WarCommand.Defend)) command = WarCommand.Defend;
            else command = WarCommand.EndTurn;
            Print(command.ToString());
            yield return Choose(commands, command);
            switch (command)
            {
                case WarCommand.Arcana:
                    cast = true;
                    yield return new WaitUntil(() => State == WarStateEnum.ChooseArcana);
                    yield return new WaitForSeconds(0.5f);
                    yield return Push("Horizontal", toward);
                    yield return new WaitForSeconds(0.3f);
                    yield return Press("Confirm");
                    break;
                case WarCommand.Move:
                    // The first move steps away from the enemy when it is near, later ones towards it.
                    moved = true;
                    yield return new WaitUntil(() => State == WarStateEnum.ChooseMove);
                    yield return new WaitForSeconds(0.5f);
                    int way = near ? -toward : toward;
                    if (played.CurrentGrid.ParentGrid.Neighbors.All(n => n.NeighborGrid.transform.position.x * way <= played.transform.position.x * way))
                        way = -way;
                    yield return Push("Horizontal", way);
                    yield return new WaitForSeconds(0.3f);
                    yield return Press("Confirm");
                    yield return new WaitUntil(() => State == WarStateEnum.Rotation || State == WarStateEnum.Command);
                    if (State == WarStateEnum.Rotation)
                    {
                        yield return new WaitForSeconds(0.5f);
                        yield return Press("Confirm");
                    }
                    break;
                case WarCommand.Attack:
                    yield return new WaitUntil(() => State == WarStateEnum.ChooseAttack);
                    yield return new WaitForSeconds(0.5f);
                    yield return Press("Confirm");
                    break;
                case WarCommand.Defend:
                    defended = true;
                    yield return new WaitUntil(() => State == WarStateEnum.Rotation || State == WarStateEnum.Defend);
                    if (State == WarStateEnum.Rotation)
                    {
                        yield return new WaitForSeconds(0.5f);
                        yield return Press("Confirm");
                    }
                    break;
            }
            if (command == WarCommand.Move)
            {
                yield return new WaitUntil(() => State == WarStateEnum.Command);
                Print("the ally is on grid " + played.CurrentGrid.ParentGrid.ID + " with AC " + played.AC);
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>Moves the menu's cursor to the command with the keys and confirms it.</summary>
    static IEnumerator Choose(WarCommandController commands, WarCommand command)
    {
        var target = commands.CommandButton[(int)command].CommandButton.gameObject;
        for (int i = 0; i < 10 && EventSystem.current.currentSelectedGameObject != target; i++)
        {
            var current = commands.CommandButton.FirstOrDefault(b => b.CommandButton.gameObject == EventSystem.current.currentSelectedGameObject);
            yield return Push("Horizontal", current == null || (int)current.CommandType < (int)command ? 1 : -1);
            yield return new WaitForSeconds(0.1f);
        }
        yield return Press("Confirm");
    }

    /// <summary>An action held through the next frame, as the battle's demo presses it.</summary>
    static IEnumerator Press(string action) => BattleDemo.Press(action);

    static IEnumerator Push(string axis, float value)
    {
        ReInput.SetActionAxis(axis, value);
        yield return null;
        yield return null;
        ReInput.SetActionAxis(axis, 0f);
        yield return null;
    }
}
