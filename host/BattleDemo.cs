// The host's --battle option: once a new game has started, the game's teleport takes the party to the wolf den (as a
// dialogue sends it), the leader stands before the wolf and touches it (the physics engine's collision message), and
// the battle is played on its own UI with the player's actions: the attack from the command panel on each turn, the
// results, the level-up screen (the points on strength, confirmed), and back in the world. Each step is printed.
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

    IEnumerator Start()
    {
        int calm = 0;
        yield return new WaitUntil(() => (calm = Game.InControl() && GlobalGameStatus.Instance.IsStateNormal() ? calm + 1 : 0) > 30);
        CalberixSharedEvents.Teleport(GameData.DenRoom + "," + GameData.DenPortal);
        var area = AreaController.Instance;
        yield return new WaitUntil(() => area.CurrPrefab != null && area.CurrPrefab.name == GameData.DenRoom && Game.InControl() && GlobalGameStatus.Instance.IsStateNormal());
        GameObject wolf = area.CurrPrefab.transform.Find(GameData.WolfModel).gameObject, leader = area.CurrPlayer;
        leader.transform.position = wolf.transform.position + wolf.transform.forward;
        leader.transform.LookAt(wolf.transform.position);
        Print("the leader touches the wolf in " + GameData.DenRoom + " at " + leader.transform.position);
        wolf.SendMessage("OnCollisionEnter", new Collision(leader.GetComponent<Collider>()) { contacts = new[] { new ContactPoint { point = wolf.transform.position } } });

        yield return new WaitUntil(() => Battle.Instance != null && Battle.Instance.Controller != null && Battle.Instance.Controller.phase == BattlePhase.Command);
        BattleController controller = Battle.Instance.Controller;
        Battler hero = Battle.Instance.charList[0], foe = Battle.Instance.encounterList[0];
        while (controller.phase != BattlePhase.ResultScreen && controller.phase != BattlePhase.EndLose)
        {
            if (controller.phase == BattlePhase.Command)
            {
                yield return new WaitForSeconds(0.5f);
                Print("turn " + controller.ITurn + ": leader " + hero.Health.Value + " HP, wolf " + foe.Health.Value + " HP; attack");
                yield return Push("Horizontal", 1f);
                yield return Press("Confirm");
                yield return Press("Confirm");
                yield return new WaitUntil(() => controller.phase != BattlePhase.Command);
            }
            yield return null;
        }
        if (controller.phase == BattlePhase.EndLose)
        {
            Print("the party has fallen: game over");
            yield break;
        }

        var results = Battle.Instance.ResultScreen.GetComponentInChildren<ResultScreenController>();
        yield return new WaitUntil(results.IsAnimationFinished);
        MainCharacter character = hero.Character as MainCharacter;
        Print("won: " + results.EXP + " experience; the leader is level " + character.Level + " with " + character.AttributePoint + " attribute points");
        yield return new WaitForSeconds(0.5f);
        yield return Press("Confirm");
        if (character.AttributePoint > 0)
        {
            yield return new WaitUntil(() => EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.name == "STR");
            int points = character.AttributePoint;
            for (int i = 0; i < points; i++)
                yield return Push("Horizontal", 1f);
            EventSystem.current.Submit();
            yield return new WaitForSeconds(0.5f);
            EventSystem.current.Submit();
            Print("level-up: strength " + character.BaseBattleAttributes[Calberix.core.Attribute.STR] + ", " + character.AttributePoint + " points left");
        }
        yield return new WaitUntil(() => Game.InControl() && GlobalGameStatus.Instance.IsStateNormal());
        Print("back in " + AreaController.Instance.CurrPrefab.name + " at " + leader.transform.position + "; the wolf is " + (wolf.activeSelf ? "still there" : "gone"));
    }

    /// <summary>An action held through the next frame (a press made during a frame counts from the next one).</summary>
    static IEnumerator Press(string action)
    {
        ReInput.PressAction(action);
        yield return null;
        yield return null;
        ReInput.ReleaseAction(action);
        yield return null;
    }

    static IEnumerator Push(string axis, float value)
    {
        ReInput.SetActionAxis(axis, value);
        yield return null;
        yield return null;
        ReInput.SetActionAxis(axis, 0f);
        yield return null;
    }
}
