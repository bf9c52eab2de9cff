/*
 * Serializable per-level progression for a character. CharacterLevel holds a character id and a
 * list of CharacterLevelData, and each entry gives one level's class, ultimate offensive skill,
 * passive guard skill and gauge data.
 */
using System.Collections.Generic;
using UnityEngine;
using Calberix.core;

[System.Serializable]
public class CharacterLevelData
{
	public int Level;
	public BattleClass Class;
	public OffensiveBattleSkill SkillUltimateOffensive;
	public GuardBuff PassiveGuardSkill;
	public List<GaugeData> GaugeDatas;

	public CharacterLevelData()
	{
		Level = 1;
		Class = BattleClass.Fighter;
		SkillUltimateOffensive = new OffensiveBattleSkill();
		PassiveGuardSkill = new GuardBuff();


		this.GaugeDatas = new List<GaugeData>();
		// Adds one GaugeData for each name in GaugeType, casting the loop index to the enum. Entry
		// i therefore carries GaugeType value i; for example, three names give entries for values
		// 0, 1 and 2, each built with 0 as the second argument.
		for(int i = 0; i < System.Enum.GetNames(typeof(GaugeType)).Length; i++)
		{
			this.GaugeDatas.Add(new GaugeData((GaugeType)i, 0));
		}
	}
}

[System.Serializable]
public class CharacterLevel
{
	public string ID_Character;
	public List<CharacterLevelData> CharacterLevelDatas;
	public CharacterLevel()
	{
		ID_Character = string.Empty;
		CharacterLevelDatas = new List<CharacterLevelData>();
	}

}
