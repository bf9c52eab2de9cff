/*
 * Shows one quest task in the objective list. SetData passes the task's translated objective
 * through CalberixSharedEvents.ParseTextData into a TextMeshPro label, and turns on a check mark
 * when the task is Done.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class ObjectiveData : MonoBehaviour, IObjectData, ISelectHandler
{
	public TextMeshProUGUI ObjectiveText;

	// untuk kasih centang tanda udah di tamatin
	public GameObject CompletedObjective;

	private Task TaskData;

	void OnEnable()
	{
		if (ObjectiveText)
		{
			ObjectiveText.font = CalberixBackend.Instance.FindFont(ObjectiveText.font, true);
		}
	}

	public void SetData(System.Object obj)
	{
		if (!(obj is Task)) {
			return;
		}

		TaskData = (Task)obj;

		if (ObjectiveText) {
			string objectives = TaskData.GetTranslatedObjective ();
			objectives = CalberixSharedEvents.ParseTextData(objectives);
			ObjectiveText.text = objectives;
		}

		// untuk kasih centeang kalo udah di selesaikan
		if (CompletedObjective) {
			// Switching the mark off first keeps a reused row from showing a stale check for an
			// unfinished task.
			CompletedObjective.SetActive (false);
			if (TaskData.Status == QuestEnums.Status.Done) {
				CompletedObjective.SetActive (true);
			}
		}
	}

	public System.Object GetData()
	{
		return TaskData;
	}

	public void RefreshData()
	{
		SetData (TaskData);
	}

	public void OnSelect(BaseEventData eventData)
	{
		
	}
}
