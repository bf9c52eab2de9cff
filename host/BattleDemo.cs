// The host's --battle option: once a new game has started, the game's teleport takes the party to the wolf den (as a
// dialogue sends it), the leader stands before the wolf and touches it (the physics engine's collision message), and
// the battle is played on its own UI with the player's actions. Three battles in one game, in the same pooled arena.
// The first: a guard whose timed ring is pressed in its good band, the start item, the leader's spell, his two skills
// and an attack from the command panel, then flee, refused once and granted the next turn. The second: the attack on
// each turn, the results, the level-up screen (two points on strength, one on vitality, confirmed), back in the den.
// The third, the leader on his last health point and guarding: the game over and its choice (Confirm) to the title.
// Each step is printed.
using System.Collections;
using Calberix.battle;
using Calberix.core;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

public class BattleDemo : MonoBehaviour
{
    /// <summary>Set by the host's --battle option.</summary>
    public static bool PlayAtStart;

    static void Print(string line)
    {
        System.Console.WriteLine("[host] battle: " + line);
    }

    BattleController controller;
    Battler hero, foe;

    IEnumerator Start()
    {
        // Kept to the title after the game over; the new game the host starts there plays no second demo.
        DontDestroyOnLoad(gameObject);
        PlayAtStart = false;
        int calm = 0;
        yield return new WaitUntil(() => (calm = Game.InControl() && GlobalGameStatus.Instance.IsStateNormal() ? calm + 1 : 0) > 30);

        yield return Meet();
        Print("the party's odds of a flee are " + hero.FleeChance);
        yield return Turn("guard", "Down", "Confirm", "Up", "Confirm");
        TimedHitController ring = hero.TimedHit;
        yield return new WaitUntil(() => ring.OnTimed && Game.Get<int>(ring, "Phase") == 1);
        Vector2 band = Game.Get<Vector2>(ring, "_FirstGoodArea");
        yield return new WaitUntil(() => (360 - ring.HitIndicator.eulerAngles.z) % 360 is float at && at > band.x + 6 && at < band.y - 6);
        Input.Press(Arrows[ring.hitButtonId]);
        yield return null;
        Input.Release(Arrows[ring.hitButtonId]);
        yield return new WaitUntil(() => !ring.OnTimed);
        Print("the wolf strikes the guarding leader: the button pressed in the ring's good band makes a " + ring.DefendHitState + " guard");
        yield return Played();
        yield return Turn("the start item on himself (" + PartyManager.Instance.Inventory.GetStackItem(GameData.StartItem) + " in the bag)", "Left", "Confirm", "Up", "Confirm", "Confirm");
        yield return Played();
        yield return Turn("the spell " + GameData.FirstMagicName, "Left", "Confirm", "Right", "Confirm", "Confirm");
        yield return Played();
        yield return Turn("the skill " + GameData.BiteSkill + " (" + GameData.BitePercent + "% of the foe's most health)", "Left", "Confirm", "Down", "Confirm", "Confirm");
        yield return Played();
        yield return Turn("the skill " + GameData.StrikeSkill + " (" + GameData.StrikeDamage + " damage)", "Left", "Confirm", "Left", "Confirm", "Confirm");
        yield return Played();
        yield return Turn("attack", "Right", "Confirm", "Confirm");
        yield return Played();
        // The dice's part: the first flee is rolled against odds of none, the second against sure odds.
        hero.FleeChance = 0;
        yield return Turn("flee, at odds of 0", "Down", "Confirm", "Right", "Confirm");
        yield return Played();
        hero.FleeChance = 100;
        yield return Turn("flee, at odds of 100", "Down", "Confirm", "Right", "Confirm");
        yield return new WaitUntil(() => Game.InControl() && GlobalGameStatus.Instance.IsStateNormal());
        Print("fled: back in " + AreaController.Instance.CurrPrefab.name + "; the leader has " + PartyManager.Instance.CharacterParty[0].Health.Value + " HP and " + PartyManager.Instance.Inventory.GetStackItem(GameData.StartItem) + " start items");

        yield return Meet();
        while (controller.phase != BattlePhase.ResultScreen && controller.phase != BattlePhase.EndLose)
        {
            if (controller.phase == BattlePhase.Command)
                yield return Turn("attack", "Right", "Confirm", "Confirm");
            yield return null;
        }
        var results = Battle.Instance.ResultScreen.GetComponentInChildren<ResultScreenController>();
        yield return new WaitUntil(results.IsAnimationFinished);
        MainCharacter character = hero.Character as MainCharacter;
        Print("won: " + results.EXP + " experience; the leader is level " + character.Level + " with " + character.AttributePoint + " attribute points, strength " + character.BaseBattleAttributes[Calberix.core.Attribute.STR] + ", vitality " + character.BaseBattleAttributes[Calberix.core.Attribute.VIT]);
        yield return new WaitForSeconds(0.5f);
        yield return Press("Confirm");
        yield return new WaitUntil(() => EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.name == "STR");
        int points = character.AttributePoint;
        for (int i = 0; i < points; i++)
        {
            if (i == points - 1)
                yield return Push("Vertical", -1f, 1);
            Print("level-up: a point on " + EventSystem.current.currentSelectedGameObject.name);
            yield return Push("Horizontal", 1f, 1);
        }
        EventSystem.current.Submit();
        yield return new WaitForSeconds(0.5f);
        EventSystem.current.Submit();
        Print("level-up: strength " + character.BaseBattleAttributes[Calberix.core.Attribute.STR] + ", vitality " + character.BaseBattleAttributes[Calberix.core.Attribute.VIT] + ", " + character.AttributePoint + " points left");
        yield return new WaitUntil(() => Game.InControl() && GlobalGameStatus.Instance.IsStateNormal());
        Print("back in " + AreaController.Instance.CurrPrefab.name + "; the wolf is " + (AreaController.Instance.CurrPrefab.transform.Find(GameData.WolfModel).gameObject.activeSelf ? "still there" : "gone"));

        PartyManager.Instance.CharacterParty[0].Health.Decrease(PartyManager.Instance.CharacterParty[0].Health.Value - 1);
        Print("the leader is down to 1 HP");
        yield return Meet();
        // A guard, its ring let go round: the leader's own attack could win the clash with the wolf's and fell it.
        while (controller.phase != BattlePhase.EndLose)
        {
            if (controller.phase == BattlePhase.Command)
                yield return Turn("guard", "Down", "Confirm", "Up", "Confirm");
            yield return null;
        }
        GameOverBar gameOver = Battle.Instance.GameOverScreen;
        yield return new WaitForSeconds(1f);
        Print("the party has fallen: game over; the game-over image is " + (gameOver.GameOverText.gameObject.activeInHierarchy ? "shown, colour " + gameOver.GameOverText.color : "hidden"));
        yield return Press("Confirm");
        yield return new WaitUntil(() => Game.SceneName == TitleScene.Name);
        Print("Confirm: the title");
        Destroy(gameObject);
    }

    static readonly KeyCode[] Arrows = { KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.LeftArrow };

    /// <summary>
    /// The game's teleport to the den; the leader walks into the wolf; runs until the first command is asked. A wolf met
    /// is gone from the den till the party has been out of it (the game's dungeon rule): from the den, the leader first
    /// walks out through its door to the start room.
    /// </summary>
    IEnumerator Meet()
    {
        var area = AreaController.Instance;
        if (area.CurrPrefab != null && area.CurrPrefab.name == GameData.DenRoom)
        {
            yield return new WaitUntil(() => Game.InControl() && GlobalGameStatus.Instance.IsStateNormal());
            yield return Explore.WalkTo(area.CurrRoom.GetPortalTrigger(GameData.DenPortal).transform.position);
            yield return new WaitUntil(() => area.CurrPrefab != null && area.CurrPrefab.name == GameData.StartRoom && Game.InControl());
            Print("the leader walks out of the den's door to " + GameData.StartRoom);
        }
        CalberixSharedEvents.Teleport(GameData.DenRoom + "," + GameData.DenPortal);
        yield return new WaitUntil(() => area.CurrPrefab != null && area.CurrPrefab.name == GameData.DenRoom && Game.InControl() && GlobalGameStatus.Instance.IsStateNormal());
        GameObject wolf = area.CurrPrefab.transform.Find(GameData.WolfModel).gameObject, leader = area.CurrPlayer;
        yield return Explore.WalkTo(wolf.transform.position);
        Print("the leader walks into the wolf in " + GameData.DenRoom + " at " + leader.transform.position);
        yield return new WaitUntil(() => Battle.Instance != null && Battle.Instance.Controller != null && Battle.Instance.Controller.phase == BattlePhase.Command);
        controller = Battle.Instance.Controller;
        hero = Battle.Instance.charList[0];
        foe = Battle.Instance.encounterList[0];
    }

    /// <summary>Waits until the turn has been played (the next command is asked) and prints where the fight stands.</summary>
    IEnumerator Played()
    {
        yield return new WaitUntil(() => controller.phase == BattlePhase.Command);
        Print("  then: leader " + hero.Health.Value + " HP, wolf " + foe.Health.Value + " HP; " + PartyManager.Instance.Inventory.GetStackItem(GameData.StartItem) + " start items in the bag");
    }

    /// <summary>Waits for the command to be asked and gives it with the inputs.</summary>
    IEnumerator Turn(string command, params string[] inputs)
    {
        yield return new WaitUntil(() => controller.phase == BattlePhase.Command);
        yield return new WaitForSeconds(0.5f);
        Print("turn " + controller.ITurn + ": leader " + hero.Health.Value + " HP, wolf " + foe.Health.Value + " HP; " + command);
        foreach (string input in inputs)
        {
            if (input == "Confirm")
                yield return Press(input);
            else
                yield return Push(input == "Right" || input == "Left" ? "Horizontal" : "Vertical", input == "Right" || input == "Up" ? 1f : -1f);
        }
        yield return new WaitUntil(() => controller.phase != BattlePhase.Command);
    }

    /// <summary>An action held through the next frame (a press made during a frame counts from the next one).</summary>
    internal static IEnumerator Press(string action)
    {
        ReInput.PressAction(action);
        yield return null;
        yield return null;
        ReInput.ReleaseAction(action);
        yield return null;
    }

    static IEnumerator Push(string axis, float value, int frames = 2)
    {
        ReInput.SetActionAxis(axis, value);
        for (int i = 0; i < frames; i++)
            yield return null;
        ReInput.SetActionAxis(axis, 0f);
        yield return null;
    }
}
