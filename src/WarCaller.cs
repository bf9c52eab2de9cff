/*
 * Sets up the party and starts a chosen battle each time this object is enabled. The first enable,
 * when a pooling system is present, initialises pooling and the party and adds four fixed members.
 * Every enable then replaces the latest quest facts, sets those members' class level and has the
 * igniter start the war named by WarIDToCall.
 */
using UnityEngine;
using Calberix.War;
using System.Collections.Generic;

public class WarCaller : MonoBehaviour {
	public WarIgniter igniter;
	public SelectionPanel panel;
	public int PartyMemberLevel;
	public List<Fact> FinishedQuest;

	public string WarIDToCall;

	private bool firstTime = true;
	private void OnEnable () {
		//initiate objects that carry over from the previous scene
		if (firstTime && BattlePoolingSystem.Instance != null) {
			BattlePoolingSystem.Instance.Init ();

			firstTime = false;
			PartyManager.Instance.Initialize ();
			InitializePartyMember ();
		}

		//update last quest info
		PartyManager.Instance.WorldInfo.LatestFacts.Clear ();
		for (int i = 0; i < FinishedQuest.Count; ++i) {
			PartyManager.Instance.WorldInfo.LatestFacts.Add (FinishedQuest [i]);
		}

		//set all party member level
		SetCharacterClassLevel ();

        igniter.gameObject.SetActive(true);

		igniter.WarID = WarIDToCall;
		igniter.InitiateWar ();
	}

	public void InitializePartyMember() {
		PartyManager.Instance.AddNewCharacter ("0");
		PartyManager.Instance.AddNewCharacter ("3");
		PartyManager.Instance.AddNewCharacter ("4");
		PartyManager.Instance.AddNewCharacter ("5");
	}

	/// <summary>
	/// Looks in the active party first and falls back to the reserve. Members found in neither are
	/// skipped.
	/// </summary>
	public void SetCharacterClassLevel() {
		string[] CharacterIDs = new string[] {"0", "3", "4", "5"};

		for (int i = 0; i < CharacterIDs.Length; ++i) {
			Calberix.core.MainCharacter character = PartyManager.Instance.GetCharacter (CharacterIDs [i]);
			if (character != null) {
				PartyManager.Instance.GetCharacter (CharacterIDs [i]).ClassLevel = PartyMemberLevel;
			} else {
				character = PartyManager.Instance.GetReserveCharacter (CharacterIDs [i]);
				if (character != null) {
					PartyManager.Instance.GetReserveCharacter (CharacterIDs [i]).ClassLevel = PartyMemberLevel;
				}
			}
		}
	}
}
