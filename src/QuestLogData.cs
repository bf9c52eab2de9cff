/*
 * Binds one quest to a quest log row: its name, its quest giver, a New or Done status label and an
 * objectives string with one starred line per visible task. Data arrives through the QuestData
 * setter, through SetData from the list generator, or, for a row marked AsMainQuestData, from
 * QuestManager's active main quest on enable. Selecting a row marks its quest as read and, one
 * frame later, raises an InspectQuestEvent for it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class QuestLogData : MonoBehaviour, IObjectData, ISelectHandler
{
	private Quest _QuestData;

	public bool AsMainQuestData;
	/// <summary>
	/// When true, the QuestData setter discards whatever quest it is given and blanks the row.
	/// </summary>
	public bool SetAsNullData;

	public Quest QuestData
	{
		get { 
			return _QuestData;
		}
		set {
			_QuestData = value;
			SetQuestData ();
		}
	}

	public Text TextQuestName;
	public Text TextQuestClient;
	public Text TextQuestStatus;

	private string _QuestName;
	private string _Objectives;
    

	void OnEnable()
	{
		if (TextQuestName)
		{
			TextQuestName.font = CalberixBackend.Instance.FindFont(TextQuestName.font, true);
		}
		if (TextQuestClient)
		{
			TextQuestClient.font = CalberixBackend.Instance.FindFont(TextQuestClient.font, true);
		}
		if (TextQuestStatus)
		{
			TextQuestStatus.font = CalberixBackend.Instance.FindFont(TextQuestStatus.font, true);
		}

		// kalo mau inspect quest untuk currently main quest
		// ini cara paling mudah
		if (AsMainQuestData) {
			// di list store sebagai first index
			// di list di sudah jadi active quest
			Quest mainQuest = QuestManager.Instance.GetActiveQuest ().Find (x => x.QuestType == QuestEnums.StoryType.Main);
			// Find returns null when no active main quest exists, which leaves the labels empty.
			QuestData = mainQuest;

			StartCoroutine (WaitTillQuestHandlerReady ());
		}
	}

	/// <summary>
	/// soalnya ini di kasih tunggu sebentar 
	/// semuanya butuh
	/// wait 1 frame
	/// </summary>
	/// <returns>The till quest handler ready.</returns>
	IEnumerator WaitTillQuestHandlerReady()
	{
		yield return null;
		// _QuestData is read after the wait, so the event carries whichever quest is set by then.
		EventManager.Instance.TriggerEvent (new InspectQuestEvent(_QuestData, true));
	}

	void SetQuestData()
	{
		if (SetAsNullData) {
			_QuestData = null;
		}
		
		if (_QuestData == null) {
			if (TextQuestName != null) {
				TextQuestName.text = string.Empty;
			}

			if (TextQuestClient != null) {
				TextQuestClient.text = string.Empty;
			}

			if (TextQuestStatus != null) {
				TextQuestStatus.text = string.Empty;
			}

			return;
		}

		_QuestName = _QuestData.GetTranslatedName ();

		_Objectives = string.Empty;

		// Invisible tasks are dropped, so tasks with objectives "A" and "B" give "*A\n*B\n".
		foreach(Task task in _QuestData.ListTasks)
		{
			if (task.Status == QuestEnums.Status.Invisible) {
				continue;
			}

			_Objectives += "*" + task.GetTranslatedObjective () + "\n";
		}

		gameObject.name = _QuestName;

		if (TextQuestName != null) {
			TextQuestName.text = _QuestName;
		}

		if (TextQuestClient != null) {
			TextQuestClient.text = _QuestData.GetTranslatedQuestGiver ();
		}

		SetQuestStatus ();
	}

	void SetQuestStatus()
	{
		if (TextQuestStatus != null) {
			// Unread quests show L_New. Read quests show L_Done if QuestManager lists them as
			// finished, and nothing otherwise.
			if (_QuestData.IsRead) {
				if (QuestManager.Instance.GetFinishQuest ().Contains (_QuestData)) {
					TextQuestStatus.text = CalberixBackend.Instance.GetLanguageData ("L_Done",true);
				} else {
					TextQuestStatus.text = string.Empty;
				}
			} else {
				TextQuestStatus.text = CalberixBackend.Instance.GetLanguageData ("L_New",true);
			}
		}
	}

	public void UpdateData()
	{
		SetQuestData ();
	}

	public void OnSelect(BaseEventData eventData)
	{
		if (_QuestData == null) {
			return;
		}

		// update menjadi sudah di read 
		_QuestData.IsRead = true;
		SetQuestStatus ();

		StartCoroutine (WaitTillQuestHandlerReady ());
	}

	#region IObjectData implementation
	public void SetData (object obj)
	{
		if (!(obj is Quest)) {
			return;
		}

		// Unlike the QuestData setter, this path ignores SetAsNullData.
		_QuestData = (Quest)obj;

		if (_QuestData == null) {
			if (TextQuestName != null) {
				TextQuestName.text = string.Empty;
			}

			if (TextQuestClient != null) {
				TextQuestClient.text = string.Empty;
			}

			if (TextQuestStatus != null) {
				TextQuestStatus.text = string.Empty;
			}

			return;
		}

		_QuestName = _QuestData.GetTranslatedName ();

		_Objectives = string.Empty;

		foreach (Task task in _QuestData.ListTasks) 
		{
			if (task.Status == QuestEnums.Status.Invisible) {
				continue;
			}

			_Objectives += "*" + task.GetTranslatedObjective () + "\n";
		}

		gameObject.name = _QuestName;

		if (TextQuestName != null) {
			TextQuestName.text = _QuestName;
		}

		if (TextQuestClient != null) {
			TextQuestClient.text = _QuestData.GetTranslatedQuestGiver ();
		}

		SetQuestStatus ();
	}

	public object GetData ()
	{
		return _QuestData;
	}

	public void RefreshData()
	{
		// Re-applies the current quest; with no quest set, the type test fails and the labels stay
		// as they are.
		SetData (_QuestData);
	}

	#endregion
}
