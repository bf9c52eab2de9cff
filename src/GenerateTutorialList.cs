/*
 * Fills a button list with the names of tutorials whose entry in PartyManager's progress table is
 * true, in sorted key order. It relies on AbsObjectListGenerator's update-or-create loop.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;


public class GenerateTutorialList : AbsObjectListGenerator
{
	string _SelectedTutorial;

	void OnEnable() {
		UpdateList();
	}

	protected override void StartLoopUpdate() {
		List <string> listTmp = new List<string>();
		foreach (KeyValuePair<string, bool> item in PartyManager.Instance.TutorialProgress) {
			listTmp.Add(item.Key);
		}

		// Sorting the keys makes the list order independent of the dictionary's iteration order.
		listTmp.Sort();

		foreach (string str in listTmp) {
			// The field is set before each UpdateEachButton call because CheckConditionPreUpdate
			// reads _SelectedTutorial rather than its data argument.
			_SelectedTutorial = str;
			UpdateEachButton(_SelectedTutorial);
		}
	}

	protected override bool CheckConditionPreUpdate( object data ) {
		if (  PartyManager.Instance.TutorialProgress.ContainsKey( _SelectedTutorial ) && (PartyManager.Instance.TutorialProgress[_SelectedTutorial] == true) ) {
				return true;
		}
		return false;
	}

	// name the object based on data type (default is string)
	protected override void SetButtonName(Button button, object data) {
		if (data is string) {
			button.name = (string)data;
		}
	}

	protected override void AfterDataUpdatedProcess( IObjectData objectData, object data ) {

	}

	protected void TryFocusToFirstButton() {
		FocusToFirstButton();
	}

}
