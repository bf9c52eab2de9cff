using UnityEngine.UI;

/// <summary>
/// Lists the objectives of the inspected quest, one ObjectiveData row per task the player has
/// been shown; tasks still invisible get no row.
/// </summary>
public class GenerateObjectives : AbsObjectListGenerator
{
	private Quest _Quest;

	public void UpdateObjective(Quest quest)
	{
		_Quest = quest;
		UpdateList ();
	}

	protected override void StartLoopUpdate()
	{
		if (_Quest == null) {
			return;
		}

		foreach (Task task in _Quest.ListTasks) {
			UpdateEachButton (task);
		}
	}

	protected override bool CheckConditionPreUpdate(object data)
	{
		return ((Task)data).Status != QuestEnums.Status.Invisible;
	}

	protected override void SetButtonName(Button button, object data)
	{
		button.name = ((Task)data).TaskID;
	}

	protected override void AfterDataUpdatedProcess(IObjectData objectData, object data)
	{
	}
}
