/*
 * Tracks the player's achievement progress and passes each change to the Steam stats singleton.
 * Most public methods stop early when Active is false. Otherwise they update a serialized list or
 * counter, usually skipping duplicate IDs. Then, if SteamStatsAndAchievements.Instance exists,
 * they report the new count or value through Stat.SetStati. The perfect, interrupt and exploit
 * counters are also mirrored in PlayerPrefs, and their Add methods use the stored pref as the
 * base. Copy and SetData load another instance's progress into this one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calberix.core;
using SubjectNerd.Utilities;
using UnityEngine;

[Serializable]
public class CalberixAchivementClient
{
	/// <summary>
	/// IDs that AddEnhancementCollected turns away outright, so they never count toward the
	/// enhancement stat.
	/// </summary>
	private string[] _EnchancementWeaponFilter = new string[] { "CEQ-62", "CEQ-63", "CEQ-64", "CEQ-65", "CEQ-66", "CEQ-67" };
	/// <summary>
	/// AddLegendaryWeaponCrafted counts only the IDs in this list and ignores any other weapon ID.
	/// </summary>
	private string[] _LegendaryWeaponFilter = new string[] { "EQ-12", "EQ-23", "EQ-34", "EQ-45", "EQ-56", "EQ-61" };
	/// <summary>
	/// Item IDs that IsNut matches by exact string equality.
	/// </summary>
	private string[] _NutID = new string[] { "KI-20", "KI-21", "KI-22", "KI-23", "KI-24", "KI-25", "KI-26" };

	/// <summary>
	/// When false, the mutators return without recording anything and IsNut answers false.
	/// SetChapter still updates VerseProgress and sends its analytics event before it checks this
	/// flag.
	/// </summary>
	public bool Active;

	[SerializeField]
	int _Chapter;
	[SerializeField]
	List<string> _SideQuestCompleted;
	[SerializeField]
	List<string> _AlchemyCollected;
	[SerializeField]
	List<string> _EnchancementCollected;
	[SerializeField]
	List<string> _LegendaryWeaponCrafted;
	[SerializeField]
	List<string> _MaxedAttributeID;
	[SerializeField]
	List<string> _MasterGrimoire;
	[SerializeField]
	List<string> _VisitedPlaces;
	[SerializeField]
	int _NutsCount;
	[SerializeField]
	List<VectorStringInteger> _Class;
	[SerializeField]
	List<string> _BeatenBoss;
	/// <summary>
	/// Boss IDs that AddBeaten accepts, built in the constructor. Unlike the fields around it, it
	/// has no SerializeField attribute, so Unity serialization does not store it.
	/// </summary>
	List<string> _Filter;
	[SerializeField]
	int _PerfectCount;
	[SerializeField]
	int _PerfectRowCount;
	[SerializeField]
	int _InterruptCount;
	[SerializeField]
	int _ExploitWeaknessCount;
	/// <summary>
	/// One slot per MiniGameType, indexed by the enum's integer value. It holds the score
	/// SetMiniGameRank derives from a placing, not the placing itself.
	/// </summary>
	[SerializeField]
	int[] _MiniGameRank;
	[SerializeField]
	List<string> _TournamentCompleted;
	[SerializeField]
	List<string> _Skirmish_War_Completed;
	[SerializeField]
	List<string> _General_Recruited;
	[SerializeField]
	int _Highest_Donation;
	/// <summary>
	/// The constructor sets this to -1, and otherwise only Copy assigns it.
	/// </summary>
	[SerializeField]
	float _Complete_Time;

	/// <summary>
	/// Sets the counters to their starting values and allocates the serialized lists, so the
	/// mutators can call Contains and Add on them directly.
	/// </summary>
	public CalberixAchivementClient(bool active)
	{
		Active = active;

		_Chapter = 1;
		_SideQuestCompleted = new List<string>();
		_AlchemyCollected = new List<string>();
		_EnchancementCollected = new List<string>();
		_LegendaryWeaponCrafted = new List<string>();
		_MaxedAttributeID = new List<string>();
		_MasterGrimoire = new List<string>();
		_VisitedPlaces = new List<string>();
		_NutsCount = 0;
		_Class = new List<VectorStringInteger>();
		_BeatenBoss = new List<string>();
		_PerfectCount = 0;
		_PerfectRowCount = 0;
		_InterruptCount = 0;
		_ExploitWeaknessCount = 0;
		// Sized by the number of MiniGameType names, which relies on the enum's values running
		// from 0 to n-1 so that (int)type is a valid index in SetMiniGameRank.
		_MiniGameRank = new int[Enum.GetNames(typeof(MiniGameType)).Length];
		_TournamentCompleted = new List<string>();
		_Skirmish_War_Completed = new List<string>();
		_General_Recruited = new List<string>();
		_Highest_Donation = 0;
		_Complete_Time = -1;

		// Builds the boss filter from the stat enum's names. Any name containing Beat_ has that
		// text removed, so a name Beat_X_1 would yield X_1, which AddBeaten later matches after
		// turning hyphens into underscores.
		if (_Filter == null)
		{
			_Filter = new List<string>();
			foreach (SteamStat.SteamStatType val in Enum.GetValues(typeof(SteamStat.SteamStatType)))
			{
				string isBoss = val.ToString();
				if (isBoss.Contains("Beat_"))
				{
					isBoss = isBoss.Replace("Beat_", string.Empty);
					_Filter.Add(isBoss);
				}
			}
		}
	}

	public int PerfectCount
	{
		get { return _PerfectCount; }
	}

	public int PerfectRowCount
	{
		get { return _PerfectRowCount; }
	}

	public int InterruptCount
	{
		get { return _InterruptCount; }
	}

	public int ExploitWeaknessCount
	{
		get { return _ExploitWeaknessCount; }
	}

	public void SetData(CalberixAchivementClient data)
	{
		Copy(data);
	}

	/// <summary>
	/// Replaces this instance's progress with the other's. Lists are rebuilt as new List instances,
	/// so later additions here do not change the source's lists. Active is not copied.
	/// </summary>
	public void Copy(CalberixAchivementClient copied)
	{
		_Chapter = copied._Chapter;
		_AlchemyCollected = new List<string>(copied._AlchemyCollected);
		_MaxedAttributeID = new List<string>(copied._MaxedAttributeID);
		_MasterGrimoire = new List<string>(copied._MasterGrimoire);
		_VisitedPlaces = new List<string>(copied._VisitedPlaces);
		_Class = new List<VectorStringInteger>(copied._Class);
		_BeatenBoss = new List<string>(copied._BeatenBoss);
		_PerfectCount = copied._PerfectCount;
		_PerfectRowCount = copied._PerfectRowCount;
		_InterruptCount = copied._InterruptCount;
		_ExploitWeaknessCount = copied._ExploitWeaknessCount;
		// Copies element by element into this instance's existing array, so this array must be at
		// least as long as the source's. Both arrays are sized from the same MiniGameType count in
		// the constructor.
		for (int i = 0; i < copied._MiniGameRank.Length; i++)
		{
			_MiniGameRank[i] = copied._MiniGameRank[i];
		}
		_TournamentCompleted = new List<string>(copied._TournamentCompleted);
		_Skirmish_War_Completed = new List<string>(copied._Skirmish_War_Completed);
		_General_Recruited = new List<string>(copied._General_Recruited);
		_Highest_Donation = copied._Highest_Donation;
		_Complete_Time = copied._Complete_Time;
	}

	/// <summary>
	/// Records chapter progress in three places. A VerseProgress pref only ever rises. An analytics
	/// event is sent even when inactive. When Active, the Chapter stat is stored as chapter - 1.
	/// </summary>
	public void SetChapter(int chapter, bool checkAchievement = true)
	{
		int currVerseProgress = UnityEngine.PlayerPrefs.GetInt("VerseProgress");
		// Integer division groups chapters in pairs: chapters 1 and 2 give 0, chapters 3 and 4
		// give 1, and chapter 8 gives 3.
		int calculateVerseProgress = ((chapter - 1) / 2);

		if (calculateVerseProgress > currVerseProgress)
		{
			UnityEngine.PlayerPrefs.SetInt("VerseProgress", calculateVerseProgress);
		}

		Dictionary<string, object> values = new Dictionary<string, object>();
		values.Clear();
		values["chapter"] = chapter;
		UnityEngine.Analytics.Analytics.CustomEvent("Move.Chapter", values);

		if (!Active)
			return;

		// Reaching chapter 8 also records character 6 as having mastered the grimoire and maxed
		// its attributes, before the chapter stat is reported.
		if (chapter == 8)
		{
			MasterGrimoire("6", true);
			AddMaxedAttribute("6", true);
		}
		// For example, SetChapter(5) stores and sends 4.
		_Chapter = chapter - 1;
		if (SteamStatsAndAchievements.Instance != null)
		{
			SteamStatsAndAchievements.Instance.Stat.SetStati(SteamStat.SteamStatType.Chapter, _Chapter, checkAchievement);
		}
	}

	public void AddSideQuestCompleted(string questID, bool checkAchievement = true)
	{
		if (!Active)
			return;

		// Repeated quest IDs are ignored, so the reported stat is the number of distinct quests.
		if (!_SideQuestCompleted.Contains(questID))
		{
			_SideQuestCompleted.Add(questID);
			if (SteamStatsAndAchievements.Instance != null)
			{
				SteamStatsAndAchievements.Instance.Stat.SetStati(SteamStat.SteamStatType.Side_Quest_Completed, _SideQuestCompleted.Count, checkAchievement);
			}
		}
	}

	public void AddAlchemyCollected(string alchemyID, bool checkAchievement = true)
	{
		if (!Active)
			return;

		if (!_AlchemyCollected.Contains(alchemyID))
		{
			_AlchemyCollected.Add(alchemyID);
			if (SteamStatsAndAchievements.Instance != null)
			{
				SteamStatsAndAchievements.Instance.Stat.SetStati(SteamStat.SteamStatType.Alchemy_Recipe_Collected, _AlchemyCollected.Count, checkAchievement);
			}
		}
	}

	public void AddEnhancementCollected(string enchancementid, bool checkAchievement = true)
	{
		if (!Active)
			return;

		// Filtered IDs return before the duplicate check, so they are never stored.
		for (int i = 0; i < _EnchancementWeaponFilter.Length; i++)
		{
			if (_EnchancementWeaponFilter[i] == enchancementid)
				return;
		}

		if (!_EnchancementCollected.Contains(enchancementid))
		{
			_EnchancementCollected.Add(enchancementid);
			if (SteamStatsAndAchievements.Instance != null)
			{
				SteamStatsAndAchievements.Instance.Stat.SetStati(SteamStat.SteamStatType.Enhancement_Recipe_Collected, _EnchancementCollected.Count, checkAchievement);
			}
		}
	}

	public void AddLegendaryWeaponCrafted(string weaponID, bool checkAchievement = true)
	{
		if (!Active)
			return;

		// Both conditions must hold: the ID is one of the six listed weapons and has not been
		// counted yet, so this stat can reach at most 6.
		if (Array.Exists(_LegendaryWeaponFilter, x => x == weaponID) && !_LegendaryWeaponCrafted.Contains(weaponID))
		{
			_LegendaryWeaponCrafted.Add(weaponID);
			if (SteamStatsAndAchievements.Instance != null)
			{
				SteamStatsAndAchievements.Instance.Stat.SetStati(SteamStat.SteamStatType.Legendary_Weapon_Forged, _LegendaryWeaponCrafted.Count, checkAchievement);
			}
		}
	}

	public void AddMaxedAttribute(string charID, bool checkAchievement = true)
	{
		if (!Active)
			return;

		// Character 1 is never counted here or in MasterGrimoire. Only distinct other IDs add to
		// the stat.
		if (charID != "1" && !_MaxedAttributeID.Contains(charID))
		{
			_MaxedAttributeID.Add(charID);
			if (SteamStatsAndAchievements.Instance != null)
			{
				SteamStatsAndAchievements.Instance.Stat.SetStati(SteamStat.SteamStatType.All_Char_Stat_Maxed, _MaxedAttributeID.Count, checkAchievement);
			}
		}
	}

	public void MasterGrimoire(string charID, bool checkAchievement = true)
	{
		if (!Active)
			return;

		if (charID != "1" && !_MasterGrimoire.Contains(charID))
		{
			_MasterGrimoire.Add(charID);
			if (SteamStatsAndAchievements.Instance != null)
			{
				SteamStatsAndAchievements.Instance.Stat.SetStati(SteamStat.SteamStatType.All_Grimoire_Learned, _MasterGrimoire.Count, checkAchievement);
			}
		}
	}

	public void AddVisitedPlace(string visitedID, bool checkAchievement = true)
	{
		if (!Active)
			return;

		if (!_VisitedPlaces.Contains(visitedID))
		{
			_VisitedPlaces.Add(visitedID);

			if (CalberixCheat.Instance && CalberixCheat.Instance.Log)
			{
				UnityEngine.Debug.Log("Visited Count : " + _VisitedPlaces.Count);
				// With logging on, the list is sorted in place before printing. This changes the
				// stored order but not the count sent below.
				_VisitedPlaces.Sort();
				UnityEngine.Debug.Log(string.Join(", ", _VisitedPlaces.ToArray()));
			}
			if (SteamStatsAndAchievements.Instance != null)
			{
				SteamStatsAndAchievements.Instance.Stat.SetStati(SteamStat.SteamStatType.Place_Visited, _VisitedPlaces.Count, checkAchievement);
			}
		}
	}

	/// <summary>
	/// Returns false for every ID when Active is false.
	/// </summary>
	public bool IsNut(string itemID)
	{
		if (!Active)
			return false;

		for (int i = 0; i < _NutID.Length; i++)
		{
			if (itemID == _NutID[i])
				return true;
		}

		return false;
	}

	public void AddNutsCount(bool checkAchievement = true)
	{
		if (!Active)
			return;

		// There is no ID or duplicate check, so each call adds exactly one.
		_NutsCount++;
		if (SteamStatsAndAchievements.Instance != null)
		{
			SteamStatsAndAchievements.Instance.Stat.SetStati(SteamStat.SteamStatType.Uwil_Nut_Collected, _NutsCount, checkAchievement);
		}
	}

	public void ChangeClass(VectorStringInteger charClass, bool checkAchievement = true)
	{
		if (!Active)
			return;

		// Characters 1 and 6 are left out of the class stat.
		if (charClass.x == "1" || charClass.x == "6")
			return;

		// An existing entry for the same character has its y overwritten. Otherwise the passed
		// instance itself is added to the list.
		VectorStringInteger charC = _Class.Find(x => x.x == charClass.x);
		if (charC != null)
		{
			charC.y = charClass.y;
		}
		else
		{
			charC = charClass;
			_Class.Add(charC);
		}

		// Reports the lowest y among tracked characters, so entries with y 3, 5 and 4 report 3.
		// The list is not empty here, because an entry was just found or added.
		int currLowestClass = _Class.Min(x => x.y);
		if (SteamStatsAndAchievements.Instance != null)
		{
			SteamStatsAndAchievements.Instance.Stat.SetStati(SteamStat.SteamStatType.Class, currLowestClass, checkAchievement);
		}
	}

	public void AddBeaten(string bossID, bool checkAchievement = true)
	{
		if (!Active)
			return;

		// Hyphens become underscores to match the enum-derived filter, so B-2 becomes B_2.
		bossID = bossID.Replace('-', '_');
		if (_Filter.Contains(bossID) && !_BeatenBoss.Contains(bossID))
		{
			string statType = "Beat_" + bossID;
			// Guards Enum.Parse below, which throws for a name the enum lacks. In that case the
			// boss is not recorded either.
			if (!Enum.IsDefined(typeof(SteamStat.SteamStatType), statType))
			{
				return;
			}
			_BeatenBoss.Add(bossID);
			if (SteamStatsAndAchievements.Instance != null)
			{
				// Each boss has its own stat, set to 1 rather than a running count.
				SteamStatsAndAchievements.Instance.Stat.SetStati((SteamStat.SteamStatType)Enum.Parse(typeof(SteamStat.SteamStatType), statType), 1, false);
			}
		}
	}

	public void BeatAllBoss(bool checkAchievement = true)
	{
		if (!Active)
			return;
		// Like the other methods, this checks that the stats instance exists.
		if (SteamStatsAndAchievements.Instance != null)
		{
			SteamStatsAndAchievements.Instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.All_Bosses_Defeated);
		}
	}

	public void AddPerfectCount(int newPerfectCount, bool checkAchievement = true)
	{
		if (!Active)
			return;

		// The PValue pref, not the field, is the base, so the total continues from what was last
		// saved. For example, PValue 10 plus 3 gives 13, which is written to both the field and
		// the pref.
		_PerfectCount = UnityEngine.PlayerPrefs.GetInt("PValue", 0);
		_PerfectCount += newPerfectCount;
		UnityEngine.PlayerPrefs.SetInt("PValue", _PerfectCount);

		if (CalberixCheat.Instance && CalberixCheat.Instance.Log)
		{
			UnityEngine.Debug.Log("Perfect Count : " + _PerfectCount);
		}

		if (SteamStatsAndAchievements.Instance != null)
		{
			SteamStatsAndAchievements.Instance.Stat.SetStati(SteamStat.SteamStatType.Perfect_Timed_Hit, _PerfectCount, checkAchievement);
		}
	}

	/// <summary>
	/// Overwrites both the field and the PValue pref, so the next AddPerfectCount continues from
	/// this value.
	/// </summary>
	public void SetPerfectCount(int newPerfectCount, bool checkAchievement = true)
	{
		if (!Active)
			return;

		_PerfectCount = newPerfectCount;
		UnityEngine.PlayerPrefs.SetInt("PValue", _PerfectCount);
		if (SteamStatsAndAchievements.Instance != null)
		{
			SteamStatsAndAchievements.Instance.Stat.SetStati(SteamStat.SteamStatType.Perfect_Timed_Hit, _PerfectCount, checkAchievement);
		}
	}

	public void SetPerfectRowCount(int newPerfectRowCount, bool checkAchievement = true)
	{
		if (!Active)
			return;

		// Unlike the perfect total, the row count is not mirrored in PlayerPrefs.
		_PerfectRowCount = newPerfectRowCount;

		if (CalberixCheat.Instance && CalberixCheat.Instance.Log)
		{
			UnityEngine.Debug.Log("Perfect Row : " + _PerfectRowCount);
		}

		if (SteamStatsAndAchievements.Instance != null)
		{
			SteamStatsAndAchievements.Instance.Stat.SetStati(SteamStat.SteamStatType.Row_Perfect_Timed_Hit, _PerfectRowCount, checkAchievement);
		}
	}

	public void AddInterruptCount(int newInterruptCount, bool checkAchievement = true)
	{
		if (!Active)
			return;

		// Same pref-based accumulation as AddPerfectCount, using IValue. SetInterruptCount
		// overwrites that pref.
		_InterruptCount = UnityEngine.PlayerPrefs.GetInt("IValue", 0);
		_InterruptCount += newInterruptCount;
		UnityEngine.PlayerPrefs.SetInt("IValue", _InterruptCount);

		if (CalberixCheat.Instance && CalberixCheat.Instance.Log)
		{
			UnityEngine.Debug.Log("Interrupt : " + _InterruptCount);
		}

		if (SteamStatsAndAchievements.Instance != null)
		{
			SteamStatsAndAchievements.Instance.Stat.SetStati(SteamStat.SteamStatType.Interrupt, _InterruptCount, checkAchievement);
		}
	}

	public void SetInterruptCount(int newInterruptCount, bool checkAchievement = true)
	{
		if (!Active)
			return;

		_InterruptCount = newInterruptCount;
		UnityEngine.PlayerPrefs.SetInt("IValue", _InterruptCount);

		if (SteamStatsAndAchievements.Instance != null)
		{
			SteamStatsAndAchievements.Instance.Stat.SetStati(SteamStat.SteamStatType.Interrupt, _InterruptCount, checkAchievement);
		}
	}

	public void AddExploitCount(int newExploitCount, bool checkAchievement = true)
	{
		if (!Active)
			return;

		// Same pref-based accumulation, using EValue. SetExploitCount overwrites that pref.
		_ExploitWeaknessCount = UnityEngine.PlayerPrefs.GetInt("EValue", 0);
		_ExploitWeaknessCount += newExploitCount;
		UnityEngine.PlayerPrefs.SetInt("EValue", _ExploitWeaknessCount);

		if (CalberixCheat.Instance && CalberixCheat.Instance.Log)
		{
			UnityEngine.Debug.Log("Exploit : " + _ExploitWeaknessCount);
		}

		if (SteamStatsAndAchievements.Instance != null)
		{
			SteamStatsAndAchievements.Instance.Stat.SetStati(SteamStat.SteamStatType.Exploit_Weakness, _ExploitWeaknessCount, checkAchievement);
		}
	}

	public void SetExploitCount(int newExploitCount, bool checkAchievement = true)
	{
		if (!Active)
			return;

		_ExploitWeaknessCount = newExploitCount;
		UnityEngine.PlayerPrefs.SetInt("EValue", _ExploitWeaknessCount);

		if (SteamStatsAndAchievements.Instance != null)
		{
			SteamStatsAndAchievements.Instance.Stat.SetStati(SteamStat.SteamStatType.Exploit_Weakness, _ExploitWeaknessCount, checkAchievement);
		}
	}

	public void SetMiniGameRank(MiniGameType type, int newRank, int amountOfContestant = 5, bool checkAchievement = true)
	{
		if (!Active)
			return;

		// Turns a finishing place into a score where higher is better: the decremented rank is
		// subtracted from amountOfContestant.
		newRank--;
		// With 5 contestants, 1st place stores 5 and 5th place stores 1. A place beyond the field,
		// such as 6th, stores 0.
		_MiniGameRank[(int)type] = amountOfContestant - newRank;
		if (SteamStatsAndAchievements.Instance != null)
		{
			// Any type the switch does not list reports to the fencing stat.
			SteamStat.SteamStatType statType = SteamStat.SteamStatType.Fencing_Highest_Rank;
			switch (type)
			{
				case MiniGameType.BattleArena:
					statType = SteamStat.SteamStatType.Monster_Buster_Highest_Rank;
					break;
				case MiniGameType.BuyThing:
					statType = SteamStat.SteamStatType.Shopping_Highest_Rank;
					break;
				case MiniGameType.Fishing:
					statType = SteamStat.SteamStatType.Fishing_Highest_Rank;
					break;
				case MiniGameType.KniveThrowing:
					statType = SteamStat.SteamStatType.Target_Practice_Highest_Rank;
					break;
			}
			SteamStatsAndAchievements.Instance.Stat.SetStati(statType, _MiniGameRank[(int)type], checkAchievement);
		}
	}

	public void AddTournamentCompleted(string tournamentID, bool checkAchievement = true)
	{
		if (!Active)
			return;

		if (!_TournamentCompleted.Contains(tournamentID))
		{
			_TournamentCompleted.Add(tournamentID);
			if (SteamStatsAndAchievements.Instance != null)
			{
				SteamStatsAndAchievements.Instance.Stat.SetStati(SteamStat.SteamStatType.Tournament_Completed, _TournamentCompleted.Count, checkAchievement);
			}
		}
	}

	public void AddWarSkirmishCompleted(string warID, bool checkAchievement = true)
	{
		if (!Active)
			return;

		if (!_Skirmish_War_Completed.Contains(warID))
		{
			_Skirmish_War_Completed.Add(warID);
			if (SteamStatsAndAchievements.Instance != null)
			{
				SteamStatsAndAchievements.Instance.Stat.SetStati(SteamStat.SteamStatType.Skirmish_War_Completed, _Skirmish_War_Completed.Count, checkAchievement);
			}
		}
	}

	public void AddNPCRecruited(string npcID, bool checkAchievement = true)
	{
		if (!Active)
			return;

		if (!_General_Recruited.Contains(npcID))
		{
			_General_Recruited.Add(npcID);
			// Logs the recruit count on every new recruit, whatever the cheat logging flag is set
			// to.
			UnityEngine.Debug.Log("Recruited NPC : " + _General_Recruited.Count);
			if (SteamStatsAndAchievements.Instance != null)
			{
				SteamStatsAndAchievements.Instance.Stat.SetStati(SteamStat.SteamStatType.General_Recruited, _General_Recruited.Count, checkAchievement);
			}
		}
	}

	public void AddHighestDonation(int newDonation, bool checkAchievement = true)
	{
		if (!Active)
			return;

		// Accumulates each call's amount, so donations of 100 and then 50 report 150.
		_Highest_Donation += newDonation;
		if (SteamStatsAndAchievements.Instance != null)
		{
			SteamStatsAndAchievements.Instance.Stat.SetStati(SteamStat.SteamStatType.Highest_Donation, _Highest_Donation, checkAchievement);
		}
	}

	public void CompleteSpeedRun(bool checkAchievement = true)
	{
		if (!Active)
			return;

		if (SteamStatsAndAchievements.Instance != null)
		{
			// Reports a fixed 1 to the completion-time stat. _Complete_Time is neither read nor
			// changed here.
			SteamStatsAndAchievements.Instance.Stat.SetStatf(SteamStat.SteamStatType.Complete_Time, 1f, checkAchievement);
		}
	}
}
