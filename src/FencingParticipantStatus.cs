/*
 * Keeps one fencing participant's hit points, action points and skill data, and mirrors them on
 * the HP and AP bars. InitData loads the participant from the backend, clears skill buttons, sets
 * both bars and copies the ultimate skill and damage values. It must run before skill names or
 * attack choices are read. AP reaching 100 through ChangeAP sets SuperSkill, which switches the
 * displayed names to the ultimate. Animation and turn flags are set by callers and read through
 * IsFinishAnimation and IsReadyNextTurn.
 */
using UnityEngine;
using System.Collections.Generic;

public class FencingParticipantStatus : MonoBehaviour {
	[HideInInspector]
	public string ParticipantId;
	public FencingController Controller;

	public bool SuperSkill;
	[HideInInspector]
	public int Hp;
	[HideInInspector]
	public int Ap;

	public GameObject HpBar;
	public GameObject ApBar;

	public List<GameObject> ListHighlightButton;
	public UnityEngine.UI.Text[] ListSkillText;

	List<FencingAttribute.FencingSkillAttribute> skillAttribute;
	int Choice;

	FencingParticipantStatusData data;

	private List<GameObject> ButtonSkill = new List<GameObject>();
	private bool _FinishAnimation = true;
	private bool _ReadyNextTurn = true;

	private string _SkillName;
	private int _SkillDamage;
	private int _NormalDamage;
	private int _GainActionAP;
	private string _Model;

	public int NormalDamage { get { return _NormalDamage; } }
	public int GainActionAP { get { return _GainActionAP; } }
	public string Model { get { return _Model; } }
	public List<FencingAttribute.FencingSkillAttribute> SkillAttribute { get { return skillAttribute; } }
	public bool IsFinishAnimation { get{ return _FinishAnimation; } }
	public bool IsReadyNextTurn { get{ return _ReadyNextTurn; } }
	public void InitData(string participantId)
	{			
		ParticipantId = participantId;

		foreach (GameObject item in ButtonSkill) {
			Destroy (item);
		}
		ButtonSkill.Clear ();

		data = CalberixBackend.Instance.GetFencingParticipant (ParticipantId);

		// The HP maximum becomes the loaded HP, so the participant starts full, while the AP
		// maximum is fixed at 100.
		ChangeHP (data.Hp);
		ApBar.GetComponent<BarScript>().maxValue = 100;
		ChangeAP (data.Ap);

		_SkillName = data.UltimateSkillName;
		_SkillDamage = data.UltimateSkillDamage;
		_NormalDamage = data.NormalDamage;
		_GainActionAP = data.GainActionAP;
		_Model = data.Model;

		skillAttribute = data.SkillAttribute;
	}

	public void ChangeHP(int hp, bool changeMaxHP = true)
	{
		BarScript barScript = HpBar.GetComponent<BarScript> ();
		if (changeMaxHP) {
			barScript.maxValue = hp;
		}
		// With changeMaxHP false the bar maximum stays, so HP is capped by it. For example, with a
		// maximum of 100, ChangeHP(130, false) gives Hp 100.
		Hp = (int)Mathf.Clamp (hp, 0, barScript.maxValue);
		barScript.setCurrValue (Hp);
	}

	public void ChangeAP(int ap, bool changeAPStatus = true)
	{
		// Clamped to 0..100, so 120 becomes 100 and, when changeAPStatus is true, turns SuperSkill
		// on.
		Ap = Mathf.Clamp (ap, 0, 100);
		ApBar.GetComponent<BarScript> ().setCurrValue (Ap);

		if (changeAPStatus) {
			UpdateAPStatus ();
		}
	}

	public void UpdateAPStatus()
	{
		if (Ap >= 100) {
			SuperSkill = true;
		} else {
			SuperSkill = false;
		}
	}

	public void UpdateNameSkill()
	{
		// Without SuperSkill, each text field i reads skillAttribute[i], so the list needs at
		// least as many entries as there are text fields.
		for(int i = 0; i < ListSkillText.Length; i++)
		{
			if (SuperSkill) {
				ListSkillText[i].text = CalberixBackend.Instance.GetLanguageData(_SkillName, false);
			} else {
				ListSkillText[i].text = CalberixBackend.Instance.GetLanguageData (skillAttribute [i].skillName, false);
			}
		}
			
	}

	public void GainAp(int value)
	{		
		// Unlike ChangeAP, this neither clamps nor updates SuperSkill.
		Ap += value;
		ApBar.GetComponent<BarScript> ().setCurrValue (Ap);
	}

	public int GetGold()
	{
		return data.GoldDrop;
	}

	public void ReceiveDamage(int value)
	{
		// HP is not clamped here. Any positive hit also adds 5 AP, without a cap or a SuperSkill
		// update.
		Hp = Hp - (value);
		if (value > 0) {
			Ap = Ap + 5;
		}
		HpBar.GetComponent<BarScript> ().setCurrValue (Hp);
		ApBar.GetComponent<BarScript> ().setCurrValue (Ap);
	}

	public int getUltiDamage()
	{
		return _SkillDamage;
	}

	public string getUltiName()
	{
		return _SkillName;
	}

	public string getSkillName(int index)
	{
		if (SuperSkill)
			return SkillAttribute [index].skillAltName;
		return SkillAttribute [index].skillName;
	}

	/// <summary>
	/// Picks a skill index with probability weighted by skillChance. For example, with chances 50,
	/// 30 and 20, maxRand is 100 and the integer Random.Range(1, 100) draws 1..99. A draw of 60
	/// fails the bound of 50, then meets the bound of 80, so index 1 is chosen.
	/// </summary>
	public int getAttackChoice()
	{
		int rand = -1;
		int maxChance = 0;
		int indexSkillMaxChance = 0;
		float random = Random.Range (0, SkillAttribute.Count - 1);
		float chanceMin = 0;
		float chanceMax = 0;

		int maxRand = 0;
		for (int i = 0; i < SkillAttribute.Count; i++) {
			if (SkillAttribute [i].skillChance > maxChance) {
				maxChance = SkillAttribute [i].skillChance;
				indexSkillMaxChance = i;
			}
			maxRand = maxRand + SkillAttribute [i].skillChance;
		}

		random = Random.Range (1, maxRand);

		for (int j = 0; j < SkillAttribute.Count; j++) {
			chanceMax = chanceMin + SkillAttribute[j].skillChance;
			if (random < chanceMax) {
				rand = j;
				break;
			}
			chanceMin = chanceMax;
		}

		// Reached only if no cumulative bound exceeds the draw. It falls back to the
		// highest-chance index, which is the first one on ties.
		if (rand == -1) {
			rand = indexSkillMaxChance;
		}

		return rand;
	}

	public void SetHighlightButton(int index)
	{			
		// Only the button at index is shown, and an out-of-range index hides all of them.
		for (int i = 0; i < ListHighlightButton.Count; i++) {
			if (i == index) {
				ListHighlightButton [i].SetActive (true);
			} else
				ListHighlightButton [i].SetActive (false);
		}
	}

	public void StartAnimationState()
	{
		_FinishAnimation = false;
	}

	public void FinishAnimationState()
	{
		_FinishAnimation = true;
	}

	public void SendHitEvent()
	{
		Controller.FencingHitEvent ();
	}

	public void ReadyNextTurn()
	{
		_ReadyNextTurn = true;
	}

	public void NotReadyNextTurn()
	{
		_ReadyNextTurn = false;
	}
}
