using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the quests of the game in progress. Quests are copied from the quest database when they
/// start; a quest is active until its last task is done, then finished. A quest's tasks are done in
/// list order: when one is done the next one goes on. The progress is saved as SavedQuest and
/// SavedTask entries (GetUpdatedDataQuest) and restored from them (InitDataQuest).
/// </summary>
public class QuestManager : MonoBehaviour
{
    public static QuestManager Instance { get; private set; }

    public QuestDatabase QuestData;

    private List<Quest> _ActiveQuests = new List<Quest>();
    private List<Quest> _FinishedQuests = new List<Quest>();

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    /// <summary>
    /// Replaces the quests in progress with the saved ones. A quest without saved tasks starts at
    /// its first task. Quest IDs missing from the database are skipped.
    /// </summary>
    public void InitDataQuest(List<SavedQuest> quests, List<SavedTask> tasks)
    {
        _ActiveQuests = new List<Quest>();
        _FinishedQuests = new List<Quest>();
        if (quests == null)
            return;

        foreach (SavedQuest saved in quests)
        {
            Quest quest = CopyFromDatabase(saved.QuestID);
            if (quest == null || GetQuestByKey(saved.QuestID) != null)
                continue;

            bool hasSavedTask = false;
            foreach (Task task in quest.ListTasks)
            {
                SavedTask savedTask = tasks == null ? null : tasks.Find(x => x.TaskID == task.TaskID);
                if (savedTask != null)
                {
                    task.Status = savedTask.Status;
                    hasSavedTask = true;
                }
            }
            if (!hasSavedTask && saved.Status != QuestEnums.Status.Done && quest.ListTasks.Count > 0)
                quest.ListTasks[0].Status = QuestEnums.Status.OnGoing;

            if (saved.Status == QuestEnums.Status.Done)
                _FinishedQuests.Add(quest);
            else
                _ActiveQuests.Add(quest);
        }
    }

    public void GetUpdatedDataQuest(out List<SavedQuest> quests, out List<SavedTask> tasks)
    {
        quests = new List<SavedQuest>();
        tasks = new List<SavedTask>();
        foreach (Quest quest in _ActiveQuests)
            Save(quest, QuestEnums.Status.OnGoing, quests, tasks);
        foreach (Quest quest in _FinishedQuests)
            Save(quest, QuestEnums.Status.Done, quests, tasks);
    }

    /// <summary>
    /// Starts a quest at its first task; a quest already started or finished is left as it is.
    /// </summary>
    public void StartQuest(string questID)
    {
        if (GetQuestByKey(questID) != null)
            return;
        Quest quest = CopyFromDatabase(questID);
        if (quest == null)
            return;
        if (quest.ListTasks.Count > 0)
            quest.ListTasks[0].Status = QuestEnums.Status.OnGoing;
        _ActiveQuests.Add(quest);
    }

    /// <summary>
    /// Marks the task done and sets the quest's next unfinished task going; the quest is finished,
    /// and gives its rewards, when no task is left. A task that is not in an active quest is
    /// ignored.
    /// </summary>
    public void FinishTask(string taskID)
    {
        foreach (Quest quest in _ActiveQuests)
        {
            int index = quest.ListTasks.FindIndex(x => x.TaskID == taskID);
            if (index < 0)
                continue;

            quest.ListTasks[index].Status = QuestEnums.Status.Done;
            Task next = quest.ListTasks.Find(x => x.Status != QuestEnums.Status.Done);
            if (next == null)
            {
                _ActiveQuests.Remove(quest);
                _FinishedQuests.Add(quest);
                GiveRewards(quest);
            }
            else
            {
                next.Status = QuestEnums.Status.OnGoing;
            }
            return;
        }
    }

    /// <summary>
    /// Finishes every task going on whose FinishDialogue is the dialogue that starts.
    /// </summary>
    public void CheckTaskDialog(string dialogueName)
    {
        List<string> finished = new List<string>();
        foreach (Quest quest in _ActiveQuests)
        {
            foreach (Task task in quest.ListTasks)
            {
                if (task.Status == QuestEnums.Status.OnGoing && !string.IsNullOrEmpty(task.FinishDialogue)
                    && task.FinishDialogue == dialogueName)
                    finished.Add(task.TaskID);
            }
        }
        foreach (string taskID in finished)
            FinishTask(taskID);
    }

    public List<Quest> GetActiveQuest()
    {
        return _ActiveQuests;
    }

    public List<Quest> GetFinishQuest()
    {
        return _FinishedQuests;
    }

    public Quest GetCurrentMainQuest()
    {
        return _ActiveQuests.Find(x => x.QuestType == QuestEnums.StoryType.Main);
    }

    public Quest GetQuestByKey(string questID)
    {
        Quest quest = _ActiveQuests.Find(x => x.QuestID == questID);
        return quest ?? _FinishedQuests.Find(x => x.QuestID == questID);
    }

    public Task GetTaskByKey(string taskID)
    {
        foreach (List<Quest> list in new[] { _ActiveQuests, _FinishedQuests })
        {
            foreach (Quest quest in list)
            {
                Task task = quest.ListTasks.Find(x => x.TaskID == taskID);
                if (task != null)
                    return task;
            }
        }
        return null;
    }

    /// <summary>
    /// A finished quest's item rewards go to the inventory and its money to the party's gold.
    /// </summary>
    private static void GiveRewards(Quest quest)
    {
        foreach (QuestReward reward in quest.Rewards)
        {
            if (reward.RewardType == QuestEnums.RewardType.Item)
                PartyManager.Instance.Inventory.AddItems(reward.rewardString, reward.rewardNumber);
            else if (reward.RewardType == QuestEnums.RewardType.Money)
                PartyManager.Instance.Inventory.Gold += reward.rewardNumber;
        }
    }

    private static void Save(Quest quest, QuestEnums.Status status, List<SavedQuest> quests, List<SavedTask> tasks)
    {
        SavedQuest saved = new SavedQuest(quest.QuestID);
        saved.Status = status;
        quests.Add(saved);
        foreach (Task task in quest.ListTasks)
            tasks.Add(new SavedTask(task.TaskID, task.Status));
    }

    /// <summary>
    /// A copy of the quest in the database, so progress never changes the asset; null when the ID
    /// is not there.
    /// </summary>
    private Quest CopyFromDatabase(string questID)
    {
        if (QuestData == null)
            return null;
        for (int i = 0; i < QuestData.Count; i++)
        {
            Quest source = QuestData.Get(i);
            if (source == null || source.QuestID != questID)
                continue;

            Quest quest = new Quest();
            quest.QuestID = source.QuestID;
            quest.Name = source.Name;
            quest.QuestGiver = source.QuestGiver;
            quest.Description = source.Description;
            quest.QuestType = source.QuestType;
            quest.QuestPicture = source.QuestPicture;
            quest.Rewards = new List<QuestReward>(source.Rewards);
            foreach (Task task in source.ListTasks)
            {
                Task copy = new Task();
                copy.TaskID = task.TaskID;
                copy.Objective = task.Objective;
                copy.FinishDialogue = task.FinishDialogue;
                copy.Status = QuestEnums.Status.Invisible;
                quest.ListTasks.Add(copy);
            }
            return quest;
        }
        return null;
    }
}
