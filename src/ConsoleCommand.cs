/*
 * Runs a developer console: the backquote key shows or hides Container, and each submitted line is
 * split on spaces, its first word looked up in a table of handler methods, and the remaining words
 * passed to that handler as arguments. A handler returns 1 for success or 2 for a wrong argument
 * count, StartCommand returns -1 for an unknown name, and SubmitCommand writes a matching line to
 * LogText. Any exception thrown while parsing or running a command is caught there and logged as a
 * failed command. Submitted lines are stored newest first, so ConsoleInput can step through them
 * with GetOlderHistory and GetNewerHistory.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Calberix.battle;
using Steamworks;
using TeamUtility.IO;
using UnityEngine.EventSystems;

public class ConsoleCommand : MonoBehaviour
{
    public GameObject   Container;

    public InputField   Input;

    public Text         LogText;
    
    public GameObject   LastSelected;
   
    /// <summary>
    /// Every handler receives the argument words, or null when the command had none, and returns a
    /// status code that SubmitCommand reads.
    /// </summary>
    private delegate int ConsoleFunction(string[] param);
    private Dictionary<string, ConsoleFunction> _CommandDelegates;

    private List<string> _CommandHistory;
    /// <summary>
    /// Index into _CommandHistory of the entry being shown while browsing; -1 means no entry is
    /// selected and the input holds fresh text.
    /// </summary>
    private int _CurrentSelectedCommand = -1;

    /// <summary>
    /// Keys are lowercase because StartCommand lowercases the typed name before lookup;
    /// Dictionary.Add throws if a name is registered twice.
    /// </summary>
    private void Start()
    {
        _CommandDelegates = new Dictionary<string, ConsoleFunction>();
        _CommandDelegates.Add("startquest", this.StartQuest);
        _CommandDelegates.Add("motherlode", this.MotherLode);
        _CommandDelegates.Add("refreshroom", this.RefreshRoom);
        _CommandDelegates.Add("additems", this.AddItems);
        _CommandDelegates.Add("addbuff", this.AddBuff);
        _CommandDelegates.Add("kill", this.Kill);
        _CommandDelegates.Add("setactivecharacter", this.SetActiveCharacter);
        _CommandDelegates.Add("addfact", this.AddFact);
        _CommandDelegates.Add("applydamage", this.ApplyDamage);
        _CommandDelegates.Add("killall", this.KillAll);
        _CommandDelegates.Add("poolexpand", this.PoolExpand);
        _CommandDelegates.Add("toggleversion", this.ToggleVersion);
        _CommandDelegates.Add("teleport", this.Teleport);
        _CommandDelegates.Add("cutscene", this.Cutscene);
        _CommandDelegates.Add("clearachievement", this.ClearAchievement);
        _CommandDelegates.Add("setchapter", this.SetChapter);
        _CommandDelegates.Add("perfectionist", this.AlwaysPerfect);
        _CommandDelegates.Add("visitlog", this.VisitLog);
        _CommandDelegates.Add("unstopable", this.AlwaysInterrupt);
        _CommandDelegates.Add("achievementnerd", this.GetAllAchievement);
        _CommandDelegates.Add("allyourbasearebelongtous", this.WinWar);
        _CommandDelegates.Add("showbuff", this.ShowBuff);
        _CommandDelegates.Add("clear", this.ClearConsole);
        _CommandHistory = new List<string>();
    }

    private void Update()
    {
        // Without an EventSystem the toggle is skipped, because both saving focus and focusing the
        // input need one.
        if (EventSystem.current == null)
            return;

        if (InputManager.GetKeyDown(KeyCode.BackQuote))
        {
            bool isActive = Container.gameObject.activeInHierarchy;

            // On close, focus goes back to the UI object that had it before the console opened; on
            // open, that object is recorded first.
            if (isActive)
            {
                LoadLastSelected();
            }
            else
            {
                SaveLastSelectedUI();
            }

            Container.SetActive(!isActive);


            if (!isActive)
            {
                // Flag 7 of GlobalGameStatus.StateStatus is true while the console is open and is
                // cleared on close, but only when a GlobalGameStatus exists.
                if (GlobalGameStatus.Instance)
                    GlobalGameStatus.Instance.StateStatus[7] = true;

                // Focusing the InputField sends typed keys straight into the console.
                EventSystem.current.SetSelectedGameObject(this.Input.gameObject);
            }
            else
            {
                if (GlobalGameStatus.Instance)
                    GlobalGameStatus.Instance.StateStatus[7] = false;
            }
        }
    }

    private void SaveLastSelectedUI()
    {
        if (EventSystem.current != null)
            LastSelected = EventSystem.current.currentSelectedGameObject;
        else
            LastSelected = null;
    }

    private void LoadLastSelected()
    {
        if (EventSystem.current != null)
            EventSystem.current.SetSelectedGameObject(LastSelected);
    }

    public void SubmitCommand(string command)
    {
        // Inserting at index 0 keeps the newest line first, and resetting the cursor to -1 makes
        // the next Up press recall this line.
        _CommandHistory.Insert(0, command);
        _CurrentSelectedCommand = -1;
        try
        {
            ConsoleData data = ParseCommand(command);
            // A result other than 1, -1 or 2 adds no message, only the trailing newline.
            int result = StartCommand(data);
            if (result == 1)
                LogText.text += "command " + data.Function + " success";
            else if (result == -1)
                LogText.text += "Command " + data.Function + " Not Found";
            else if (result == 2)
                LogText.text += "Command Parameter Has Wrong Length";
        }
        catch (Exception)
        {
            // Also reached when ParseCommand returns null, because StartCommand then reads
            // Function from a null object.
            LogText.text += "command " + command + " failed";
        }


        LogText.text += "\n";
        Input.text = string.Empty;
        // Clearing the field and reactivating it lets the next command be typed without clicking
        // first.
        Input.ActivateInputField();
    }

    private void AddString(string newString)
    {
        LogText.text += newString + "\n";
    }

    private void Clear()
    {
        LogText.text = string.Empty;
    }

    /// <summary>
    /// Moves toward older entries. With three entries, successive calls move the cursor -1, 0, 1,
    /// 2; a fourth call clamps it back to 2 and returns null, which ConsoleInput treats as leaving
    /// the text unchanged.
    /// </summary>
    public string GetOlderHistory()
    {
        _CurrentSelectedCommand++;
		if (_CurrentSelectedCommand >= _CommandHistory.Count)
		{
			_CurrentSelectedCommand = _CommandHistory.Count - 1;
			return null;
		}

        return _CommandHistory[_CurrentSelectedCommand];
    }

    /// <summary>
    /// Moves toward newer entries; stepping past the newest resets the cursor to -1 and returns an
    /// empty string, which clears the input.
    /// </summary>
    public string GetNewerHistory()
    {
        _CurrentSelectedCommand--;
        if (_CurrentSelectedCommand < 0)
        {
            _CurrentSelectedCommand = -1;
            return string.Empty;
        }
        
        return _CommandHistory[_CurrentSelectedCommand];
    }

    private ConsoleData ParseCommand(string command)
    {
        ConsoleData data = new ConsoleData();
        try
        {
            // For example, 'kill enemy 1,0' gives Function 'kill' and Params ['enemy', '1,0'];
            // doubled spaces produce empty words that still count as arguments.
            string[] s = command.Split(' ');
            data.Function = s[0];
            // With no words after the name, Params stays null, which is why the handlers test
            // param == null.
            if (s.Length - 1 > 0)
            {
                data.Params = new string[s.Length - 1];
                for (int i = 1; i < s.Length; i++)
                {
                    data.Params[i - 1] = s[i];
                }
            }

            return data;
        }
        catch (Exception)
        {
            return null;
        }
    }

    private int StartCommand(ConsoleData data)
    {
        // Matching ignores case, because the typed name is lowercased and every key is lowercase.
        if (_CommandDelegates.ContainsKey(data.Function.ToLower()))
        {
            return _CommandDelegates[data.Function.ToLower()].Invoke(data.Params);
        }
        return -1;
    }

    /// <summary>
    /// Exactly one argument is accepted; any other count returns 2 without starting a quest.
    /// </summary>
    private int StartQuest(string[] param) //startquest stagename-questname
    {
        if (param == null || param.Length < 1 || param.Length > 1)
        {
            return 2;
        }
        QuestManager.Instance.StartQuest(param[0]);
        return 1;
    }

    private int MotherLode(string[] param)
    {
        // Ignores any arguments and adds 50000 gold on every call.
        PartyManager.Instance.Inventory.Gold += 50000;
        return 1;
    }

    private int RefreshRoom(string[] param)
    {
        EventManager.Instance.TriggerEvent(new RefreshRoomEvent());
        return 1;
    }

    private int AddItems(string[] param)
    {
        if (param == null || param.Length < 1 || param.Length > 1)
        {
            return 2;
        }
        CalberixSharedEvents.GetItems(param[0]);
        return 1;
    }

    /// <summary>
    /// Usage is 'addbuff ally|enemy x,y id[,id...]'. The battler at that battle position receives
    /// each listed buff; for example, 'addbuff enemy 1,0 3,5' sends buffs 3 and 5 to the enemy at
    /// (1,0).
    /// </summary>
    private int AddBuff(string[] param)
    {
        string BuffIDGanda;
        string userType;
        string positionGanda;
        Vector2 position;
        Battler battler = null;

        if (param == null || param.Length < 3)
            return 2;

        userType = param[0];

        positionGanda = param[1];
        var positionCache = positionGanda.Split(',');
        // The position must be two comma-separated numbers; a missing or non-numeric part throws,
        // and the command is logged as failed.
        position = new Vector2(float.Parse(positionCache[0]), float.Parse(positionCache[1]));

        BuffIDGanda = param[2];
        var idCache = BuffIDGanda.Split(',');

        // A user type other than enemy or ally leaves battler null.
        if (CalberixUtility.CompareString(userType, "enemy") == true)
        {
            battler = Battle.Instance.encounterList.Find(x => x.BattlePosition == position);
        }
        else if (CalberixUtility.CompareString(userType, "ally") == true)
        {
            battler = Battle.Instance.charList.Find(x => x.BattlePosition == position);
        }

        foreach (string id in idCache)
        {
            // Each id is parsed as an int and its BuffDictionary entry is passed through
            // Buff.Copy; an id missing from the dictionary throws, and the command is logged as
            // failed.
            ItemController._Instance.SendTargetBuffDebuff(battler, Buff.Copy(CalberixBackend.Instance.BuffDictionary[int.Parse(id)]), true);
        }
        return 1;
    }

    //applydamage usertype position damage
    private int ApplyDamage(string[] param)
    {
        string userType;
        string positionGanda;

        Vector2 position;
        Battler battler = null;
        float damage;

        if (param == null || param.Length < 3)
            return 2;

        userType = param[0];

        positionGanda = param[1];
        var positionCache = positionGanda.Split(',');
        position = new Vector2(float.Parse(positionCache[0]), float.Parse(positionCache[1]));

        // The damage is parsed as a float and removed from the battler's health through
        // Health.Decrease.
        damage = float.Parse(param[2]);

        if (CalberixUtility.CompareString(userType, "enemy") == true)
        {
            battler = Battle.Instance.encounterList.Find(x => x.BattlePosition == position);
        }
        else if (CalberixUtility.CompareString(userType, "ally") == true)
        {
            battler = Battle.Instance.charList.Find(x => x.BattlePosition == position);
        }

        // If no battler matched the type and position, this throws and SubmitCommand logs the
        // command as failed.
        battler.Health.Decrease(damage);

        return 1;
    }

    /// <summary>
    /// Takes no arguments and reduces each enemy's health by that enemy's own maximum.
    /// </summary>
    private int KillAll(string[] param)
    {
        foreach (Battler battler in Battle.Instance.encounterList)
        {
            battler.Health.Decrease(battler.Health.MaxValue);
        }
        return 1;
    }

    private int Kill(string[] param)
    {
        string userType;
        string positionGanda;
        Vector2 position;
        Battler battler = null;

        if (param == null || param.Length < 2)
            return 2;

        userType = param[0];
        
        positionGanda = param[1];
        var positionCache = positionGanda.Split(',');
        position = new Vector2(float.Parse(positionCache[0]), float.Parse(positionCache[1]));

        if (CalberixUtility.CompareString(userType, "enemy") == true)
        {
            battler = Battle.Instance.encounterList.Find(x => x.BattlePosition == position);
        }
        else if (CalberixUtility.CompareString(userType, "ally") == true)
        {
            battler = Battle.Instance.charList.Find(x => x.BattlePosition == position);
        }

        // Unlike applydamage and killall, this goes through Character.ReceiveDamage, passing the
        // battler's full maximum health.
        battler.Character.ReceiveDamage(battler.Health.MaxValue);
        
        return 1;
    }

    //setactivecharacter charname,true|charname,false+..
    public int SetActiveCharacter(string[] param)
    {
        // Exactly one argument is allowed, so the whole list must contain no spaces.
        if (param == null || param.Length != 1)
            return 2;

        bool active;
        string backupString = param[0];
        // Entries are separated by '|', and each must be 'name,bool'; an entry without exactly one
        // comma is skipped.
        string[] combinedString = backupString.Split('|');
        string charName;

        if (combinedString.Length > 0)
        {
            for (int i = 0; i < combinedString.Length; i++)
            {
                string[] parsedString = combinedString[i].Split(',');
                if (parsedString.Length == 2)
                {
                    charName = parsedString[0];
                    // bool.Parse accepts only true or false, in any letter case; anything else
                    // throws, and the command is logged as failed.
                    active = bool.Parse(parsedString[1]);
                    if (active == true)
                        PartyManager.Instance.SetCharacterActive(charName);
                    else
                        PartyManager.Instance.SetCharacterNonActive(charName);
                }
            }
        }
        return 1;
    }

    private int AddFact(string[] param)
    {
        if (param == null || param.Length != 1)
        {
            return 2;
        }
        CalberixSharedEvents.AddFact(param[0]);
        return 1;
    }

    private int PoolExpand(string[] param)
    {
        if (param == null || param.Length != 1)
            return 2;

        string name = param[0];
        // The single argument is passed as the pool name to BattlePoolingSystem.Expand.
        BattlePoolingSystem.Instance.Expand(name);

        return 1;
    }

    private int ToggleVersion(string[] param)
    {
        AppVersioning._Instance.Toggle();
        return 1;
    }

    /// <summary>
    /// The arguments are rejoined with single spaces so a destination name containing spaces
    /// survives the split; 'teleport Old Gate' passes 'Old Gate'.
    /// </summary>
    public int Teleport(string[] param)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < param.Length; i++)
        {
            sb.Append(param[i]);
            if (i != param.Length - 1)
                sb.Append(" ");
        }
        CalberixSharedEvents.Teleport(sb.ToString());
        return 1;
    }

    /// <summary>
    /// Rebuilds a space-separated name the same way Teleport does before playing the cutscene.
    /// </summary>
    public int Cutscene(string[] param)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < param.Length; i++)
        {
            if (i == 0)
                sb.Append(param[i]);
            else
                sb.Append(" " + param[i]);
        }
        CalberixSharedEvents.PlayCutscene(sb.ToString());
        return 1;
    }

    public int ClearAchievement(string[] param)
    {
        // ResetAllStats(true) clears the Steam user's stats and achievements as well.
        SteamUserStats.ResetAllStats(true);
        return 1;
    }

    /// <summary>
    /// Sends the first argument as the new chapter and ignores any extra arguments.
    /// </summary>
    public int SetChapter(string[] param)
    {
        CalberixSharedEvents.UpdateChapter(param[0]);
        return 1;
    }


    /// <summary>
    /// Sets the flag from 'true' or 'false'; when no CalberixCheat exists nothing changes, but 1 is
    /// still returned. VisitLog and AlwaysInterrupt work the same way.
    /// </summary>
    public int AlwaysPerfect(string[] param)
    {
        if (param == null || param.Length < 1 || param.Length > 1)
        {
            return 2;
        }
        if (CalberixCheat.Instance != null)
            CalberixCheat.Instance.AlwaysPerfect = bool.Parse(param[0]);

        return 1;
    }

    public int VisitLog(string[] param)
    {
        if (param == null || param.Length < 1 || param.Length > 1)
        {
            return 2;
        }

        if (CalberixCheat.Instance != null)
            CalberixCheat.Instance.Log = bool.Parse(param[0]);

        return 1;
    }

    public int AlwaysInterrupt(string[] param)
    {
        if (param == null || param.Length < 1 || param.Length > 1)
        {
            return 2;
        }
        if (CalberixCheat.Instance != null)
            CalberixCheat.Instance.AlwaysInterrupt = bool.Parse(param[0]);

        return 1;
    }

    public int GetAllAchievement(string[] param)
    {
        // Goes through every Achievement enum value and unlocks all of them except Platinum.
        foreach (SteamStatsAndAchievements.Achievement achievement in System.Enum.GetValues(typeof(SteamStatsAndAchievements.Achievement)))
        {
            if (achievement != SteamStatsAndAchievements.Achievement.Platinum)
                SteamStatsAndAchievements.Instance.UnlockAchievement(achievement);
        }
        return 1;
    }

    private int WinWar(string[] param)
    {
        // Acts only while a war is in its Command state; otherwise nothing happens, but success is
        // still reported.
        if (Calberix.War.WarInfo.StateController != null && Calberix.War.WarInfo.StateController.CurrentState.StateEnum == WarStateEnum.Command)
        {
            var field = Calberix.War.WarInfo.StateController.CurrentState.State as Calberix.War.CommandState;
            field.FinishWarWithCheat();
        }

        return 1;
    }

    /// <summary>
    /// Lists the name and remaining turns of each buff on every battler not marked Dead, written as
    /// one block; outside a battle nothing is logged.
    /// </summary>
    private int ShowBuff(string[] param)
    {
        Battle Instance = Battle.Instance;
        
        if (Instance != null)
        {
            string buffs = string.Empty;

            for (int i = 0; i < Instance.battlerList.Count; i++)
            {
                if (Instance.battlerList[i].BattlerState == BattlerState.Dead)
                    continue;
                buffs += "Character : " + Instance.battlerList[i].Character.GetName() + "\n";
                List<Buff> buffList = Instance.battlerList[i].BuffDebuffStat;
                for (int j = 0; j < buffList.Count; j++)
                {
                    buffs += "Buff Name : " + buffList[j].Name + ", Turn : " + buffList[j].Turns + "\n";

                }
            }
            // Each line already ends with a newline and AddString adds another, so a blank line
            // follows the block.
            AddString(buffs);
        }

        return 1;
    }

     /// <summary>
     /// SubmitCommand appends its success line after the log is cleared, so 'clear' leaves 'command
     /// clear success' on screen.
     /// </summary>
     private int ClearConsole(string[] param)
    {
        Clear();
        return 1;
    }

    /// <summary>
    /// Function holds the first word of the line; Params holds the remaining words, or null when
    /// there were none.
    /// </summary>
    public class ConsoleData
    {
        public string Function;
        public string[] Params;
    }
}
