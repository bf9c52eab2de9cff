// The host's --keys option: the player's keyboard. A script of steps, played from the start (Game.Boot) on the
// frame loop, presses the keys that Game.Boot maps to the game's actions (Game.Keys: Return confirms, Backspace
// cancels, the arrows move, Escape pauses, M opens the menu, Space attacks or interacts ...) and prints where the
// focus and the leader are after each press. Steps are separated by ';' or new lines; standard input's script (Script
// "-") is read a line at a time as it is played, no frame running while the next line is awaited, so a player can type
// each line after reading what the last printed:
//   KEY        press and release a key (a Unity KeyCode name: Return, UpArrow, Space, BackQuote, A ...)
//   KEY*N      press it N times
//   KEY+N      hold it for N frames (walking: UpArrow+120)
//   wait N     run N frames
//   until S    run frames until scene S is active, until the leader is the player's (S = control), or until the
//              battle asks for a command or is over (S = command)
//   type TEXT  type TEXT into the focused field (the console's command line)
//   print      print the scene, the leader's place, the gold and the party (in a battle, its phase and health)
//   print party  print each member (level, points, attributes, weapon, formation cell, presets) and the items carried
//              and stored, the recipes, the quests, the facts and the tutorials seen
//   print world  also the party's health, the leader's run speed, the items, what the room holds switched off, what
//              the treasure window and the world map's city info show, the facts
//   print screen  print the texts shown (their objects' names, their fonts), the bars (value of most), the images shown by
//              their sprites' names (what they show), the canvas groups shown, the videos and the sound events playing
//              and the volumes set (AkSoundEngine's game parameters)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class KeyScript : MonoBehaviour
{
    /// <summary>The script of the --keys option (a file's text, standard input's or the option's own).</summary>
    public static string Script;

    IEnumerator Start()
    {
        foreach (string raw in Steps())
        {
            string step = raw.Trim();
            if (step.Length == 0)
                continue;
            string[] words = step.Split(new[] { ' ' }, 2);
            if (words[0] == "wait")
                for (int i = int.Parse(words[1]); i > 0; i--) yield return null;
            else if (words[0] == "until")
                yield return new WaitUntil(() => words[1] == "control" ? Game.InControl() : words[1] == "command" ? Asked() : Game.SceneName == words[1]);
            else if (words[0] == "type")
            {
                Input.Type(words[1]);
                yield return null;
            }
            else if (step == "print party")
            {
                // Each member's level, points, attributes, weapon, formation cell and presets; the items carried and stored, the quests.
                var party = PartyManager.Instance;
                foreach (var c in party.CharacterParty)
                    Console.WriteLine("[keys] member " + c._ID + " " + c.GetName() + ": level " + c.Level + ", exp " + c.CurrentEXP + ", points " + c.AttributePoint + ", health " + c.Health.Value + "/" + c.Health.MaxValue
                        + ", " + string.Join(" ", WorldMenus.AttributeRows.Select(a => a + " " + c.BaseBattleAttributes[a])) + ", weapon " + c.Equipment()?.Name + ", cell " + party.BattleFormations.Formations.Find(f => f.Character._ID == c._ID)?.Position
                        + ", presets " + string.Join(" / ", c.Magics.MagicPresets.Select(m => m.MagicPreset.Name + " damage " + m.MagicPreset.MagicDamageModifier + " " + m.MagicPreset.MagicTargetType)));
                Console.WriteLine("[keys] items " + string.Join(", ", party.Inventory.Items.SelectMany(l => l).Select(i => i.ItemMaster._ID + " " + i.Stack)) + "; weight " + party.Inventory.CurrentWeight + " of " + party.Inventory.MaxWeight
                    + (party.Inventory.IsOverWeight ? " (over)" : "") + "; stored " + string.Join(", ", party.Storage.Items.SelectMany(l => l).Select(i => i.ItemMaster._ID + " " + i.Stack)) + "; recipes " + string.Join(", ", party.UnlockedBlueprints.Select(b => b.ID))
                    + "; quests " + string.Join(", ", QuestManager.Instance.GetActiveQuest().Select(q => q.QuestID)) + "; done " + string.Join(", ", QuestManager.Instance.GetFinishQuest().Select(q => q.QuestID))
                    + "; facts " + string.Join(", ", party.WorldInfo.LatestFacts.Select(f => f.Name + "=" + f.Value)) + "; tutorials seen " + string.Join(", ", party.TutorialProgress.Where(t => t.Value).Select(t => t.Key)));
            }
            else if (step == "print screen")
                Console.WriteLine("[keys] print screen: frame " + Time.frameCount + ", shown \"" + string.Join("\", \"", FindObjectsOfType<UnityEngine.UI.Text>().Where(t => t.text != "")
                    .Select(t => t.name + ": " + t.text.Trim() + (t.font != null ? " [" + t.font.name + "]" : ""))
                    .Concat(FindObjectsOfType<TMPro.TMP_Text>().Where(t => !string.IsNullOrEmpty(t.text)).Select(t => t.name + ": " + t.text.Trim()))) + "\"; bars "
                    + string.Join(", ", FindObjectsOfType<BarScript>().Select(b => b.transform.parent.name + "/" + b.name + " " + b.currValue + "/" + b.maxValue)) + "; images shown: "
                    + string.Join(", ", FindObjectsOfType<UnityEngine.UI.Image>().Where(i => i.isActiveAndEnabled && OnScreen(i.transform)).Select(i => Picture(i.transform, i.sprite))
                    .Concat(FindObjectsOfType<SpriteRenderer>().Where(r => r.enabled).Select(r => Picture(r.transform, r.sprite))).Where(p => p != null)) + "; canvas groups shown: " + string.Join(", ", FindObjectsOfType<CanvasGroup>()
                    .Where(g => g.alpha > 0f).Select(g => g.name)) + "; videos playing: " + string.Join(", ", FindObjectsOfType<RenderHeads.Media.AVProVideo.MediaPlayer>()
                    .Where(m => m.Control.IsPlaying()).Select(m => m.m_VideoPath + " (subtitles " + m.SubtitlePath + ")")) + "; sounds playing " + string.Join(", ", AkSoundEngine.Playing.Select(p => typeof(AK.EVENTS).GetFields().FirstOrDefault(f => (uint)f.GetValue(null) == p.EventId)?.Name))
                    + "; volumes " + string.Join(", ", Enum.GetNames(typeof(WwiseManager.SoundType)).Select(v => v + " " + AkSoundEngine.RTPCValue(v))));
            else if (words[0] == "print")
            {
                Print(step);
                if (step == "print world")
                    Explore.PrintWorld();
            }
            else
            {
                string[] held = step.Split('+');
                string[] times = held[0].Split('*');
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), times[0], true);
                for (int n = times.Length > 1 ? int.Parse(times[1]) : 1; n > 0; n--)
                {
                    Input.Press(key);
                    for (int f = held.Length > 1 ? int.Parse(held[1]) : 1; f > 0; f--) yield return null;
                    Input.Release(key);
                    yield return null;
                    yield return null;
                }
                Print(step);
            }
        }
    }

    /// <summary>The script's steps; standard input's a line at a time, read when the steps before it are played.</summary>
    static IEnumerable<string> Steps()
    {
        var lines = Script == "-" ? StandardInput() : new[] { Script };
        return lines.SelectMany(line => line.Split(new[] { ';', '\n' }, StringSplitOptions.RemoveEmptyEntries));
    }

    static IEnumerable<string> StandardInput()
    {
        for (string line; (line = Console.ReadLine()) != null;)
            yield return line;
    }

    /// <summary>What an image shows: its parent's and its own name with its sprite's; null for no sprite or a nameless one.</summary>
    static string Picture(Transform image, Sprite sprite)
    {
        return sprite == null || sprite.name == "" ? null : (image.parent != null ? image.parent.name + "/" : "") + image.name + " " + sprite.name;
    }

    /// <summary>A UI image within the screen, about its canvas's centre (one slid off it, as the shopping game's flashes, is not shown).</summary>
    static bool OnScreen(Transform image)
    {
        var canvas = image.GetComponentInParent<Canvas>();
        Vector3 at = image.position - (canvas != null ? canvas.transform.position : Vector3.zero);
        return Mathf.Abs(at.x) <= Screen.width / 2f && Mathf.Abs(at.y) <= Screen.height / 2f;
    }

    /// <summary>The battle last seen on, and its foes' list while the leader is the player's (a battle shown anew keeps it till it starts).</summary>
    static Calberix.battle.Battle seen;
    static object left;

    void Update()
    {
        seen = Calberix.battle.Battle.Instance ?? seen;
        if (seen != null && Game.InControl())
            left = seen.encounterList;
    }

    /// <summary>
    /// The battle asks for a command (the keys reach its command panel or target choice), or it is over: its end phases,
    /// or no battle on and the leader the player's (a flee ends the battle in the phase it was in).
    /// </summary>
    static bool Asked()
    {
        var battle = Calberix.battle.Battle.Instance;
        if (battle == null || !battle.isActiveAndEnabled)
            return Game.InControl();
        // A battle started anew keeps the last one's phase till its controller takes the new battle's lists.
        if (battle.Controller == null || battle.encounterList == left || Game.Get<object>(battle.Controller, "encounterList") != battle.encounterList)
            return false;
        var phase = battle.Controller.phase;
        return phase == Calberix.battle.BattlePhase.Command && Game.Get<Delegate>(battle.BattleInputController, "onReqInput") != null
            || phase >= Calberix.battle.BattlePhase.EndWin && phase <= Calberix.battle.BattlePhase.ForceEnd;
    }

    static void Print(string step)
    {
        GameObject focus = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
        string label = focus == null ? null : focus.GetComponentInChildren<UnityEngine.UI.Text>()?.text ?? focus.GetComponentInChildren<TMPro.TMP_Text>()?.text;
        string place = "";
        if (PartyManager.Instance != null && PartyManager.Instance._ReadyToPlay && AreaController.Instance != null && AreaController.Instance.CurrPlayer != null)
            place = "; leader in " + AreaController.Instance.CurrSubAreaData?.prefabName + " at " + AreaController.Instance.CurrPlayer.transform.position
                + (Game.InControl() ? " (the player's)" : "") + "; gold " + PartyManager.Instance.Inventory.Gold + "; party " + string.Join(", ", PartyManager.Instance.CharacterParty.Select(c => c._ID));
        var battle = Calberix.battle.Battle.Instance;
        if (battle != null && battle.isActiveAndEnabled && battle.Controller != null)
            place += "; battle " + battle.Controller.phase + ": " + string.Join(", ", battle.battlerList.Select(b => b.name + " " + b.Health.Value + " HP"));
        Console.WriteLine("[keys] " + step + ": frame " + Time.frameCount + ", scene " + Game.SceneName + "; focus " + (focus != null ? focus.name : "none")
            + (!string.IsNullOrEmpty(label) ? " \"" + label + "\"" : "") + place);
    }
}
