/*
 * Turns metadata strings into game actions: facts in WorldInfo, party and character changes, UI
 * and map events, and analytics. Each public handler takes one string, splits it on '|', ',', '_'
 * or ';', parses the parts and passes them to PartyManager, EventManager, Dialoguer or
 * CalberixBackend. Handlers that open a popup, tutorial or treasure chest set Dialoguer global
 * boolean 5 to false. A callback or a self-removing listener sets it back to true when that UI
 * ends. ParseTextData expands inline tags, and PopUp and the shop openers run their text through
 * it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Calberix.battle;

using Calberix.core;
using Calberix.database;
using Rewired;
using Random = UnityEngine.Random;


public static class CalberixSharedEvents
{
	static PopUpUI.YesChoicePopUp popUpCallBack;

	/// <summary>
	/// Expects "name|value|scope|exceptions|removalOn", where the last three fields are optional
	/// and the two lists are comma-separated. For example, "Met|1|Town|A,B" makes fact Met with
	/// value 1, scope Town, exceptions [A, B] and an empty removal list.
	/// </summary>
	public static void AddFact(string metadata)
	{
		string[] data = metadata.Split('|');

		string _scope = string.Empty;

		List<string> _exception = new List<string>();
		List<string> _removalOn = new List<string>();
		// Missing or empty trailing fields leave the scope as an empty string and the lists empty,
		// not null.
		if (data.Length >= 3)
		{
			_scope = data[2];
		}

		if (data.Length >= 4 && !string.IsNullOrEmpty(data[3]))
		{
			_exception = new List<string>(data[3].Split(','));
		}

		if (data.Length >= 5 && !string.IsNullOrEmpty(data[4]))
		{
			_removalOn = new List<string>(data[4].Split(','));
		}

		PartyManager.Instance.WorldInfo.NewFact(data[0], double.Parse(data[1]), _scope, _exception, _removalOn);
	}

	/// <summary>
	/// Expects "name|delta". If the fact exists, the delta is added to its value and the fact is
	/// handed back to NewFact. If not, a new fact is created with the delta as its value. For
	/// example, "Gold|2" turns an existing 3 into 5, or creates Gold with value 2.
	/// </summary>
	public static void IncreaseFact(string metadata)
	{
		string[] data = metadata.Split('|');

		Fact testfact = PartyManager.Instance.WorldInfo.GetFact(data[0]);

		if (testfact != null)
		{
			testfact.Value += double.Parse(data[1]);
			PartyManager.Instance.WorldInfo.NewFact(testfact);
			return;
		}

		string _scope = string.Empty;

		List<string> _exception = new List<string>();
		List<string> _removalOn = new List<string>();
		PartyManager.Instance.WorldInfo.NewFact(data[0], double.Parse(data[1]), _scope, _exception, _removalOn);
	}

	/// <summary>
	/// Takes a comma-separated list of fact names and removes each one in order.
	/// </summary>
	public static void RemoveFact(string metadatas)
	{
		string[] factNames = metadatas.Split(',');

		for (int i = 0; i < factNames.Length; i++)
		{
			PartyManager.Instance.WorldInfo.RemoveFact(factNames[i]);
		}
	}

	/// <summary>
	/// This handler and the three below split a comma-separated list of point names and raise the
	/// matching lock or unlock event with it.
	/// </summary>
	public static void UnlockMap(string metadata)
	{
		string[] _cityPointNames = metadata.Split(',');
		EventManager.Instance.TriggerEvent(new UnlockCityPointsEvent(_cityPointNames));
	}

	public static void UnlockWorldMap(string metadata)
	{
		string[] _worldPointNames = metadata.Split(',');
		EventManager.Instance.TriggerEvent(new UnlockWorldMapPointEvent(_worldPointNames));
	}

	public static void LockWorldMap(string metadata)
	{
		string[] _worldPointNames = metadata.Split(',');
		EventManager.Instance.TriggerEvent(new LockWorldMapPointEvent(_worldPointNames));
	}

	public static void LockMap(string metadata)
	{
		string[] _cityPointNames = metadata.Split(',');
		EventManager.Instance.TriggerEvent(new LockCityPointsEvent(_cityPointNames));
	}

	/// <summary>
	/// Expects "key|n". The key is looked up in the language data, and if there is no entry the key
	/// itself is shown. Tags are expanded, and n, or 0 when missing, goes to the popup as its third
	/// argument.
	/// </summary>
	public static void PopUp(string metadata)
	{
		// Dialoguer global boolean 5 stays false until the popup's close callback sets it to true.
		Dialoguer.SetGlobalBoolean(5, false);


		string[] data = metadata.Split('|');

		metadata = data[0];

		string _simbol = CalberixBackend.Instance.GetLanguageData(metadata, false);
		if (string.IsNullOrEmpty(_simbol))
		{
			_simbol = metadata;
		}
		_simbol = ParseTextData(_simbol);

		PopUpUI.CallNotifPopUp(_simbol, () => Dialoguer.SetGlobalBoolean(5, true), data.Length > 1 ? int.Parse(data[1]) : 0);
	}

	/// <summary>
	/// Existing formations are cleared first, so the list replaces them rather than merging.
	/// Entries are "name_x_y"; for example, "A_1_2,B_0_-1" puts A at (1,2) and B at (0,-1).
	/// </summary>
	public static void SetFormation(string metadata)
	{
		PartyManager.Instance.BattleFormations.Clear();

		string[] data = metadata.Split(',');

		foreach (string item in data)
		{
			string[] _formation = item.Split('_');
			PartyManager.Instance.BattleFormations.AddFormation(_formation[0], new Vector2(float.Parse(_formation[1]), float.Parse(_formation[2])));
		}
	}

	/// <summary>
	/// Sets boolean 5 to false and subscribes UnsignDialoguer to OnEndPopUp, so the flag comes back
	/// when the tutorial popup ends.
	/// </summary>
	public static void TutorialPopUp(string metadata)
	{
		Dialoguer.SetGlobalBoolean(5, false);

		PopUpUI.OnEndPopUp += UnsignDialoguer;

		PopUpUI.CallTutorialPopUp(metadata, false);
	}

	/// <summary>
	/// Unsubscribes before restoring the flag, so it runs once per tutorial call and not for later
	/// popups. The bool argument is not used.
	/// </summary>
	static void UnsignDialoguer(bool toParse)
	{
		PopUpUI.OnEndPopUp -= UnsignDialoguer;
		Dialoguer.SetGlobalBoolean(5, true);
	}

	/// <summary>
	/// Expects "name;value|name;value". The given pairs and every fact in WorldInfo.LatestFacts go
	/// into one ResponsiveQuery. On a match, the response named by the rule database's latest
	/// result is executed.
	/// </summary>
	public static void Query(string metadata)
	{
		string[] qt = metadata.Split('|');

		ResponsiveQuery _query = new ResponsiveQuery();

		foreach (string qs in qt)
		{
			string[] data = qs.Split(';');
			_query.Add(data[0], double.Parse(data[1]));
		}

		foreach (Fact f in PartyManager.Instance.WorldInfo.LatestFacts)
		{
			_query.Add(f.Name, f.Value);
		}

		if (_query.Match())
		{
			DynamicSystemController._Instance.RuleDB.Storing();
			DynamicSystemController._Instance.ResponseDB.ExecuteResponse(DynamicSystemController._Instance.RuleDB.GetLatestResult().ResponseName);
		}
	}

	/// <summary>
	/// The metadata is ignored; the current room re-checks its own changes.
	/// </summary>
	public static void RefreshCurrentRoom(string metadata)
	{
		AreaController.Instance.CurrRoom.CheckRoomChanges();
	}

	/// <summary>
	/// The metadata is passed unchanged as the sequence argument, along with the current area
	/// prefab and player.
	/// </summary>
	public static void PlayCutscene(string metadata)
	{
		WorldSceneManager.TransWorldToSequence(AreaController.Instance.CurrPrefab, AreaController.Instance.CurrPlayer, metadata);
	}


	/// <summary>
	/// Expects at least two comma-separated fields, and the first two go to TeleportPlayerEvent;
	/// fewer than two throws.
	/// </summary>
	public static void Teleport(string metadata)
	{
		string[] data = metadata.Split(',');
		EventManager.Instance.TriggerEvent(new TeleportPlayerEvent(data[0], data[1]));
	}

	/// <summary>
	/// Expects "key;description". A quest that is not found is left alone. Only the text between
	/// the first and second ';' becomes the description.
	/// </summary>
	public static void UpdateQuestDescription(string metadata)
	{
		string[] data = metadata.Split(';');

		Quest q = QuestManager.Instance.GetQuestByKey(data[0]);

		if (q != null)
		{
			q.Description = data[1];

		}



	}

	public static void ResetTask(string metadata)
	{
	}

	/// <summary>
	/// Entries are "name_value". The value overwrites Gauge rather than adding to it, so "A_3" sets
	/// A's gauge to 3.
	/// </summary>
	public static void SetAP(string metadata)
	{
		string[] data = metadata.Split(',');
		for (int i = 0; i < data.Length; i++)
		{
			string[] cha = data[i].Split('_');

			Calberix.core.MainCharacter m = PartyManager.Instance.GetCharacter(cha[0]);
			m.Gauge = int.Parse(cha[1]);

		}
	}

	/// <summary>
	/// The metadata has its tags expanded before it is passed on as the shop argument.
	/// </summary>
	public static void OpenShop(string metadata)
	{
		metadata = ParseTextData(metadata);
		EventManager.Instance.TriggerEvent(new ShopEvent(true, metadata));
	}

	/// <summary>
	/// The expanded text is turned into a merchant level before the crafting event is raised;
	/// OpenAlchemy works the same way.
	/// </summary>
	public static void OpenBlacksmith(string metadata)
	{
		metadata = ParseTextData(metadata);
		EventManager.Instance.TriggerEvent(new CraftingShopEvent(true, CalberixBackend.Instance.GetMerchantLevel(metadata)));
	}

	public static void OpenAlchemy(string metadata)
	{
		metadata = ParseTextData(metadata);
		EventManager.Instance.TriggerEvent(new AlchemistShopEvent(true, CalberixBackend.Instance.GetMerchantLevel(metadata)));
	}

	public static void OpenFastTravel(string metadata)
	{
		EventManager.Instance.TriggerEvent(new FastTravelUIEvent(true));
	}

	public static void OpenStorage(string metadata)
	{
		EventManager.Instance.TriggerEvent(new StorageUIEvent(true));
	}


	/// <summary>
	/// Raises ExpInWorldEvent with the amount, then adds the same amount directly to each
	/// NonActiveParty member. Each of those members is cast to MainCharacter.
	/// </summary>
	public static void AddAllExp(string metadata)
	{
		int value = int.Parse(metadata);
		EventManager.Instance.TriggerEvent(new ExpInWorldEvent(value));
		for (int i = 0; i < PartyManager.Instance.NonActiveParty.Count; i++)
		{
			((MainCharacter)PartyManager.Instance.NonActiveParty[i]).IncreaseEXP(value);

		}
	}

	/// <summary>
	/// Entries are "Attribute_amount". The name must match a Calberix.core.Attribute member
	/// exactly, because Enum.Parse here is case-sensitive.
	/// </summary>
	public static void AddAllStats(string metadata)
	{
		string[] data = metadata.Split(',');

		foreach (string s in data)
		{
			string[] att = s.Split('_');
			PartyManager.Instance.AddStatstoCharacters((Calberix.core.Attribute)System.Enum.Parse(typeof(Calberix.core.Attribute), att[0]), int.Parse(att[1]));
		}
	}

	/// <summary>
	/// The delimiters are the reverse of SetAP: entries are split on '|' and name and amount on
	/// ','. For example, "A,10|B,5" gives A 10 EXP and B 5.
	/// </summary>
	public static void AddExp(string metadata)
	{
		string[] data = metadata.Split('|');


		for (int i = 0; i < data.Length; i++)
		{
			string[] cha = data[i].Split(',');

			PartyManager.Instance.GetCharacter(cha[0]).IncreaseEXP(int.Parse(cha[1]));
		}
	}


	/// <summary>
	/// Fills dict with killed and killer ids, then the kill type in priority order: magicId &gt; 0
	/// gives Grimoire with the id, otherwise isSkill gives Arcana, else Physical. The equipment id
	/// is added only when the killer has equipment. The dictionary is cleared after sending, so a
	/// reused dict carries no stale keys into the next event.
	/// </summary>
	public static void AnalyticDamageData(Battler attacker, Battler defender, int magicId, bool isSkill, ref Dictionary<string, object> dict)
	{
		dict["idkilled"] = defender.BattlerType == BattlerType.Enemy ? "Enemy " + defender.Character._ID : "Player " + defender.Character._ID;
		dict["idkiller"] = attacker.BattlerType == BattlerType.Enemy ? "Enemy " + attacker.Character._ID : "Player " + attacker.Character._ID;
		if (magicId > 0)
		{
			dict["killedwith"] = "Grimoire";
			dict["grimoireid"] = magicId;
		}
		else if (isSkill)
		{
			dict["killedwith"] = "Arcana";
		}
		else
		{
			dict["killedwith"] = "Physical";
		}
		
		if(attacker.Character.Equipment() != null)
		{
			dict["killerequipment"] = attacker.Character.Equipment().ID;
		}

		UnityEngine.Analytics.Analytics.CustomEvent("Battler.Killed", dict);
		dict.Clear();
	}

	/// <summary>
	/// Each pass replaces only the first tagged span of one kind, checked in order: item,
	/// equipment, class, float, inventorysize. The loop repeats until a pass changes nothing, so
	/// repeated tags and tags inside inserted text also get expanded. Each closing tag must come
	/// after its opening tag.
	/// </summary>
	public static string ParseTextData(string sourceString)
	{
		string _stringResult = sourceString;

		bool _isParsing = true;

		while (_isParsing)
		{
			bool _hasChangesInThisIteration = false;
			// for item images
			if (_stringResult.Contains("[item]") && _stringResult.Contains("[/item]"))
			{
				int _startIndex = _stringResult.IndexOf("[item]");
				// The content is the text between the first opening tag and the first closing tag.
				string _source = _stringResult.Substring(_startIndex + "[item]".Length, _stringResult.IndexOf("[/item]") - (_startIndex + "[item]".Length));

				// The whole span, tags included, is removed, and the replacement goes in at the
				// same start index.
				_stringResult = _stringResult.Remove(_startIndex, _stringResult.IndexOf("[/item]") + "[/item]".Length - _startIndex);

				_stringResult = _stringResult.Insert(_startIndex, CalberixBackend.Instance.ItemData[_source].GetName());

				_hasChangesInThisIteration = true;
			}
			else if (_stringResult.Contains("[equipment]") && _stringResult.Contains("[/equipment]"))
			{
				int _startIndex = _stringResult.IndexOf("[equipment]");
				string _source = _stringResult.Substring(_startIndex + "[equipment]".Length, _stringResult.IndexOf("[/equipment]") - (_startIndex + "[equipment]".Length));

				_stringResult = _stringResult.Remove(_startIndex, _stringResult.IndexOf("[/equipment]") + "[/equipment]".Length - _startIndex);

				_stringResult = _stringResult.Insert(_startIndex, CalberixBackend.Instance.GetEquipment(_source).GetName());

				_hasChangesInThisIteration = true;
			}
			else if (_stringResult.Contains("[class]") && _stringResult.Contains("[/class]"))
			{
				int _startIndex = _stringResult.IndexOf("[class]");
				string _source = _stringResult.Substring(_startIndex + "[class]".Length, _stringResult.IndexOf("[/class]") - (_startIndex + "[class]".Length));

				_stringResult = _stringResult.Remove(_startIndex, _stringResult.IndexOf("[/class]") + "[/class]".Length - _startIndex);

				_stringResult = _stringResult.Insert(_startIndex, CalberixBackend.Instance.GetLanguageData(_source, false));

				_hasChangesInThisIteration = true;
			}
			else if (_stringResult.Contains("[float]") && _stringResult.Contains("[/float]"))
			{
				int _startIndex = _stringResult.IndexOf("[float]");
				string _source = _stringResult.Substring(_startIndex + "[float]".Length, _stringResult.IndexOf("[/float]") - (_startIndex + "[float]".Length));

				_stringResult = _stringResult.Remove(_startIndex, _stringResult.IndexOf("[/float]") + "[/float]".Length - _startIndex);

				// The content must be an integer index; for example, "[float]3[/float]" becomes
				// the text of Dialoguer global float 3.
				_stringResult = _stringResult.Insert(_startIndex, Dialoguer.GetGlobalFloat(int.Parse(_source)).ToString());

				_hasChangesInThisIteration = true;
			}
			else if (_stringResult.Contains("[inventorysize]") && _stringResult.Contains("[/inventorysize]"))
			{
				int _startIndex = _stringResult.IndexOf("[inventorysize]");
				string _source = _stringResult.Substring(_startIndex + "[inventorysize]".Length, _stringResult.IndexOf("[/inventorysize]") - (_startIndex + "[inventorysize]".Length));

				_stringResult = _stringResult.Remove(_startIndex, _stringResult.IndexOf("[/inventorysize]") + "[/inventorysize]".Length - _startIndex);

				// The content picks a constant by key, so "[inventorysize]2[/inventorysize]" reads
				// "WeightLevel_2".
				_stringResult = _stringResult.Insert(_startIndex, CalberixBackend.Instance.GetConstantValueFormula("WeightLevel_"+_source).ToString());

				_hasChangesInThisIteration = true;
			}

			// A tag without its partner is never matched, so it stays in the text and parsing
			// stops.
			if (!_hasChangesInThisIteration)
			{
				_isParsing = false;
			}
		}

		return _stringResult;
	}



	/// <summary>
	/// Writes the same chapter number to achievement data, State.currChapter and
	/// StoryProgression.Chapter, keeping all three in step.
	/// </summary>
	public static void UpdateChapter(string newChapter)
	{
		int _newChapter = int.Parse(newChapter);
		PartyManager.Instance.AchievementData.SetChapter(_newChapter, true);

		PartyManager.Instance.State.currChapter = _newChapter;
		PartyManager.Instance.StoryProgression.Chapter = _newChapter;

	}


	public static void NutAdded(string metadata)
	{

	}

	/// <summary>
	/// Expects "name,node|node", where each node is "nodePos_commandPos_type_magicId". The first
	/// two parts parse as CommandPos, the third as CommandTypes and the fourth as an int.
	/// </summary>
	public static void SetCharacterCommand(string metadata)
	{
		string[] data = metadata.Split(',');
		Calberix.core.MainCharacter mc = PartyManager.Instance.GetCharacter(data[0]);

		string[] nodes = data[1].Split('|');
		foreach(string node in nodes)
		{
			string[] command = node.Split('_');
			CommandPos nodePos = (CommandPos)System.Enum.Parse(typeof(CommandPos), command[0]);
			CommandPos commandPos = (CommandPos)System.Enum.Parse(typeof(CommandPos), command[1]);
			CommandTypes commandType = (CommandTypes)System.Enum.Parse(typeof(CommandTypes), command[2]);
			int commandMagicId = int.Parse(command[3]);

			mc.SetCommand(nodePos, commandPos, commandType, commandMagicId);
		}
	}

	/// <summary>
	/// A node with three '_' parts sets one status flag, and one with four parts sets two; any
	/// other count is skipped.
	/// </summary>
	public static void SetCharacterCommandActive(string metadata)
	{
		string[] data = metadata.Split(',');
		Calberix.core.MainCharacter mc = PartyManager.Instance.GetCharacter(data[0]);

		string[] nodes = data[1].Split('|');
		foreach (string node in nodes)
		{
			string[] command = node.Split('_');
			CommandPos nodePos = (CommandPos)System.Enum.Parse(typeof(CommandPos), command[0]);
			CommandPos commandPos = (CommandPos)System.Enum.Parse(typeof(CommandPos), command[1]);
			if (command.Length == 3)
			{
				mc.SetCommandStatus(nodePos, commandPos, bool.Parse(command[2]));
			}
			if (command.Length == 4)
			{
				mc.SetCommandStatus(nodePos, commandPos, bool.Parse(command[2]), bool.Parse(command[3]));
			}
		}
	}

	/// <summary>
	/// Expects "name,active[,important]" and applies the flags to every command preset of that
	/// character. The importance flag is set only when the third field is present.
	/// </summary>
	public static void SetCharacterAllCommand(string metadata)
	{
		string[] data = metadata.Split(',');
		Calberix.core.MainCharacter mc = PartyManager.Instance.GetCharacter(data[0]);

		bool setStatus = bool.Parse(data[1]);

		for(int i = 0; i < mc.CommandPresets.Count; i++)
        {
			mc.CommandPresets[i].SetCommandActive(setStatus);
			if(data.Length == 3)
            {
				mc.CommandPresets[i].SetCommandImportant(bool.Parse(data[2]));
			}
		}
	}

	/// <summary>
	/// The integer is cast straight to MiniGameType, with no range check.
	/// </summary>
	public static void OpenMiniGameLeaderboard(string metadata)
	{
		EventManager.Instance.TriggerEvent(new OpenMiniGameLeaderboardEvent((MiniGameType)(int.Parse(metadata))));
	}

	public static void CloseMiniGameLeaderboard(string metadata)
	{
		EventManager.Instance.TriggerEvent(new OpenMiniGameLeaderboardEvent());
	}

	public static void PlayMiniGame(string metadata)
	{
		EventManager.Instance.TriggerEvent(new PlayMiniGameEvent((MiniGameType)(int.Parse(metadata))));
	}

	/// <summary>
	/// This clears Dialoguer global boolean 0, not 5, and nothing in this handler sets it back.
	/// </summary>
	public static void OpenMiniGameTradePoint(string metadata)
	{
		Dialoguer.SetGlobalBoolean(0, false);
		EventManager.Instance.TriggerEvent(new OpenMiniGameTradePointEvent(true));
	}

	public static void CloseMiniGameTradePoint(string metadata)
	{
		EventManager.Instance.TriggerEvent(new OpenMiniGameTradePointEvent());
	}

	public static void ResetAlterPuzzle(string metadata)
	{
		EventManager.Instance.TriggerEvent(new AlterPuzzleResetEvent(int.Parse(metadata)));
	}

	/// <summary>
	/// Entries are "name,amount" separated by '|', and the amount defaults to 1. Items go into the
	/// inventory at once, before the chest UI is shown.
	/// </summary>
	public static void GetItems(string metadata)
	{
		string[] data = metadata.Split('|');
		List<VectorStringInteger> itemList = new List<VectorStringInteger>();
		for (int i = 0; i < data.Length; ++i)
		{
			string[] itemAmountData = data[i].Split(',');
			string itemName = itemAmountData[0];

			int amount = (itemAmountData.Length > 1) ? int.Parse(itemAmountData[1]) : 1;

			itemList.Add(new VectorStringInteger(itemName, amount));

			PartyManager.Instance.Inventory.AddItems(CalberixBackend.Instance.ItemData[itemName], amount);
		}

        if (itemList.Count>0)
        {
			// Boolean 5 stays false until ConfirmedTakenItem handles the chest's end event.
			Dialoguer.SetGlobalBoolean(5, false);
			EventManager.Instance.TriggerEvent(new TreasureChestEvent(itemList));
			EventManager.Instance.AddListener<TreasureChestEndEvent>(ConfirmedTakenItem);
		}
    }

	/// <summary>
	/// Removes itself before restoring the flag, so each chest restores it once.
	/// </summary>
	static void ConfirmedTakenItem(TreasureChestEndEvent e)
	{
		EventManager.Instance.RemoveListener<TreasureChestEndEvent>(ConfirmedTakenItem);
		Dialoguer.SetGlobalBoolean(5, true);
	}
}
