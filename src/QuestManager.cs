using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the party's quests. The quest database holds every quest as written; a quest the party
/// has started is a copy of it, so its tasks, description and read mark change without touching
/// the database. A started quest is active until all its tasks are done, then finished.
/// </summary>
public class QuestManager : MonoBehaviour
{
    public QuestDatabase QuestData;

    private List<Quest> _ActiveQuests = new List<Quest>();
    private List<Quest> _FinishedQuests = new List<Quest>();

    private static QuestManager s_Instance = null;

    /// <summary>
    /// Found lazily and cached; null when no QuestManager is loaded.
    /// </summary>
    public static QuestManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(QuestManager)) as QuestManager;
            }
            return s_Instance;
        }
    }

    void Awake()
    {
        // Quest progress belongs to the game being played, so it lives across scene loads as the
        // party does.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Replaces the quests with the saved ones. Saved tasks give their tasks' states; an active
    /// quest with no task going on (a new game passes no tasks) goes on at its first task not
    /// yet shown.
    /// </summary>
    public void InitDataQuest(List<SavedQuest> quests, List<SavedTask> tasks)
    {
        _ActiveQuests.Clear();
        _FinishedQuests.Clear();

        if (quests == null)
        {
            return;
        }

        foreach (SavedQuest saved in quests)
        {
            Quest quest = CopyFromDatabase(saved.QuestID);
            if (quest == null)
            {
                Debug.LogWarning("QuestManager: no quest " + saved.QuestID + " in the quest database");
                continue;
            }

            if (tasks != null)
            {
                foreach (Task task in quest.ListTasks)
                {
                    SavedTask savedTask = tasks.Find(x => x.TaskID == task.TaskID);
                    if (savedTask != null)
                    {
                        task.Status = savedTask.Status;
                    }
                }
            }

            if (saved.Status == QuestEnums.Status.Done)
            {
                _FinishedQuests.Add(quest);
            }
            else
            {
                OpenNextTask(quest);
                _ActiveQuests.Add(quest);
            }
        }
    }

    /// <summary>
    /// The state to save: every started quest, and every task of those quests.
    /// </summary>
    public void GetUpdatedDataQuest(out List<SavedQuest> quests, out List<SavedTask> tasks)
    {
        quests = new List<SavedQuest>();
        tasks = new List<SavedTask>();

        foreach (Quest quest in _ActiveQuests)
        {
            quests.Add(new SavedQuest(quest.QuestID));
            AddSavedTasks(quest, tasks);
        }

        foreach (Quest quest in _FinishedQuests)
        {
            SavedQuest saved = new SavedQuest(quest.QuestID);
            saved.Status = QuestEnums.Status.Done;
            quests.Add(saved);
            AddSavedTasks(quest, tasks);
        }
    }

    void AddSavedTasks(Quest quest, List<SavedTask> tasks)
    {
        foreach (Task task in quest.ListTasks)
        {
            tasks.Add(new SavedTask(task.TaskID, task.Status));
        }
    }

    /// <summary>
    /// Starts a quest at its first task. A quest already started, or not in the database, is left
    /// alone.
    /// </summary>
    public void StartQuest(string questId)
    {
        if (GetQuestByKey(questId) != null)
        {
            return;
        }

        Quest quest = CopyFromDatabase(questId);
        if (quest == null)
        {
            Debug.LogWarning("QuestManager: no quest " + questId + " in the quest database");
            return;
        }

        _ActiveQuests.Add(quest);
        OpenNextTask(quest);
        // A quest with no task to do is done as soon as it starts.
        CheckQuestFinished(quest);
    }

    /// <summary>
    /// Marks an active task done and opens the next task of its quest; the quest is finished when
    /// none is left. A task that is unknown, not yet shown or already done is ignored.
    /// </summary>
    public void FinishTask(string taskId)
    {
        foreach (Quest quest in _ActiveQuests)
        {
            Task task = quest.ListTasks.Find(x => x.TaskID == taskId);
            if (task == null)
            {
                continue;
            }

            if (task.Status != QuestEnums.Status.OnGoing)
            {
                return;
            }

            task.Status = QuestEnums.Status.Done;
            OpenNextTask(quest);
            CheckQuestFinished(quest);
            return;
        }
    }

    /// <summary>
    /// Called as a dialogue starts, with the dialogue's name: an active task named after that
    /// dialogue is done by talking.
    /// </summary>
    public void CheckTaskDialog(string dialogName)
    {
        Task task = GetTaskByKey(dialogName);
        if (task != null && task.Status == QuestEnums.Status.OnGoing)
        {
            FinishTask(dialogName);
        }
    }

    /// <summary>
    /// A started quest (active or finished) by its ID, or null.
    /// </summary>
    public Quest GetQuestByKey(string questId)
    {
        Quest quest = _ActiveQuests.Find(x => x.QuestID == questId);
        if (quest == null)
        {
            quest = _FinishedQuests.Find(x => x.QuestID == questId);
        }
        return quest;
    }

    /// <summary>
    /// A task of a started quest by its ID, or null.
    /// </summary>
    public Task GetTaskByKey(string taskId)
    {
        foreach (Quest quest in _ActiveQuests)
        {
            Task task = quest.ListTasks.Find(x => x.TaskID == taskId);
            if (task != null)
            {
                return task;
            }
        }

        foreach (Quest quest in _FinishedQuests)
        {
            Task task = quest.ListTasks.Find(x => x.TaskID == taskId);
            if (task != null)
            {
                return task;
            }
        }
        return null;
    }

    public List<Quest> GetActiveQuest()
    {
        return _ActiveQuests;
    }

    public List<Quest> GetFinishQuest()
    {
        return _FinishedQuests;
    }

    /// <summary>
    /// The main quest being played, or null when no main quest is active.
    /// </summary>
    public Quest GetCurrentMainQuest()
    {
        return _ActiveQuests.Find(x => x.QuestType == QuestEnums.StoryType.Main);
    }

    /// <summary>
    /// Shows the first task not yet shown, unless a task is already going on.
    /// </summary>
    void OpenNextTask(Quest quest)
    {
        if (quest.GetActiveTask() != null)
        {
            return;
        }

        Task next = quest.ListTasks.Find(x => x.Status == QuestEnums.Status.Invisible);
        if (next != null)
        {
            next.Status = QuestEnums.Status.OnGoing;
        }
    }

    /// <summary>
    /// A quest whose tasks are all done moves to the finished list and gives its item and money
    /// rewards.
    /// </summary>
    void CheckQuestFinished(Quest quest)
    {
        if (quest.ListTasks.Exists(x => x.Status != QuestEnums.Status.Done))
        {
            return;
        }

        _ActiveQuests.Remove(quest);
        _FinishedQuests.Add(quest);

        foreach (QuestReward reward in quest.Rewards)
        {
            switch (reward.RewardType)
            {
                case QuestEnums.RewardType.Item:
                    PartyManager.Instance.Inventory.AddItems(reward.rewardString, reward.rewardNumber);
                    break;
                case QuestEnums.RewardType.Money:
                    PartyManager.Instance.Inventory.Gold += reward.rewardNumber;
                    break;
            }
        }
    }

    /// <summary>
    /// A copy of the database's quest with its own tasks and rewards list, or null.
    /// </summary>
    Quest CopyFromDatabase(string questId)
    {
        if (QuestData == null)
        {
            return null;
        }

        for (int i = 0; i < QuestData.Count; i++)
        {
            Quest source = QuestData.Get(i);
            if (source.QuestID != questId)
            {
                continue;
            }

            Quest quest = new Quest();
            quest.QuestID = source.QuestID;
            quest.Name = source.Name;
            quest.QuestGiver = source.QuestGiver;
            quest.Description = source.Description;
            quest.QuestType = source.QuestType;
            quest.QuestPicture = source.QuestPicture;
            quest.Rewards = new List<QuestReward>(source.Rewards);
            foreach (Task sourceTask in source.ListTasks)
            {
                Task task = new Task();
                task.TaskID = sourceTask.TaskID;
                task.Objective = sourceTask.Objective;
                task.Status = QuestEnums.Status.Invisible;
                quest.ListTasks.Add(task);
            }
            return quest;
        }
        return null;
    }
}
