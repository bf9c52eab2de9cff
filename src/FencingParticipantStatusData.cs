/*
 * Serializable stat sheet for one participant. It holds an id, Hp, Ap, gold drop, given
 * experience, normal damage, GainActionAP, an ultimate skill name and damage, a model name and a
 * list of skill attributes. The constructor starts every field at zero, an empty string or an
 * empty list.
 */
using System.Collections.Generic;
using Calberix.core;

[System.Serializable]
public class FencingParticipantStatusData
{
	public string ID;
	public int Hp;
	public int Ap;
	public int GoldDrop;
	public int GivenExp;
	public int NormalDamage;
	public int GainActionAP;
	public string UltimateSkillName;
	public int UltimateSkillDamage;
	public string Model;
	
	public List<FencingAttribute.FencingSkillAttribute> SkillAttribute;

	public FencingParticipantStatusData()
	{
		ID = string.Empty;
		Hp = 0;
		Ap = 0;
		GoldDrop = 0;
		GivenExp = 0;
		NormalDamage = 0;
		GainActionAP = 0;
		UltimateSkillName = string.Empty;
		UltimateSkillDamage = 0;
		Model = string.Empty;
		SkillAttribute = new List<FencingAttribute.FencingSkillAttribute>();
	}
}
