/*
 * Builds the quest log's button list from QuestManager on top of AbsObjectListGenerator. It fills
 * the base hooks with a loop that feeds quests to UpdateEachButton and with button naming, and it
 * adds a focus helper that selects a quest's button by ID.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GenerateQuestLog : AbsObjectListGenerator
{
	public Button QuestButtonPrefab;

	public Text GlobalTextName;
	public Text GlobalTextObjective;
	public Text GlobalTextDetails;
	public Text GlobalTextStatus;

	// exp : main side etc
	public List<QuestEnums.StoryType> QuestTypes;
	public List<QuestEnums.Status> QuestStatus;

	public Button TargetCancelButton;

	public Scrollbar scrollBarQuestLog;

   
	private void Start()
	{

	}

	void OnEnable()
	{

	}

	void OnDisable()
	{
	}
    
	public void UpdateQuestLog()
	{
		UpdateList ();
	}

	public bool FocusToButton(string idQuest)
	{
		// Returns after selecting the first button whose QuestLogData has a matching QuestID;
		// every button needs that component.
		foreach (Button currentButton in _ListButtons) {
			if (currentButton.GetComponent<QuestLogData> ().QuestData.QuestID.Equals (idQuest)) {
				currentButton.Select ();
				return true;
			}
		}

		return false;
	}

	protected override void StartLoopUpdate()
	{
		List<Quest> targetList;
		// Quest types form the outer loop and statuses the inner one. With types [Main, Side] and
		// statuses [OnGoing, Done], the order is Main ongoing, Main done, Side ongoing, Side done.
		// Statuses other than OnGoing and Done are skipped.
		for (int i = 0; i < QuestTypes.Count; i++) 
		{
			foreach (QuestEnums.Status currentQuestStatus in QuestStatus)
			{
				if (currentQuestStatus == QuestEnums.Status.OnGoing) {
					targetList = QuestManager.Instance.GetActiveQuest ();
				} else if (currentQuestStatus == QuestEnums.Status.Done) {
					targetList = QuestManager.Instance.GetFinishQuest ();
				} else {
					continue;
				}

				foreach (Quest quest in targetList) {
					if (quest.QuestType != QuestTypes [i])
						continue;

					UpdateEachButton (quest);
				}
			}
		}
	}

	protected override bool CheckConditionPreUpdate (object data)
	{
		return true;
	}
	protected override void SetButtonName (Button button, System.Object data)
	{
		if (!(data is Quest)) {
			return;
		}

		button.name = ((Quest)data).QuestID;

		if (button.GetComponent<CancelQuestList>() != null) {
			button.GetComponent<CancelQuestList>().TargetCancelButton = TargetCancelButton;
		}
	}
	protected override void AfterDataUpdatedProcess (IObjectData objectData, System.Object data)
	{
	}
}
