using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A quest as the quest database lists it. Name, QuestGiver and Description are language keys.
/// </summary>
[Serializable]
public class Quest
{
    public string QuestID;
    public string Name;
    public string QuestGiver;
    public string Description;
    public QuestEnums.StoryType QuestType;
    public Sprite QuestPicture;
    public List<Task> ListTasks;
    public List<QuestReward> Rewards;
    public bool IsRead;

    public Quest()
    {
        QuestID = string.Empty;
        Name = string.Empty;
        QuestGiver = string.Empty;
        Description = string.Empty;
        QuestType = QuestEnums.StoryType.Main;
        ListTasks = new List<Task>();
        Rewards = new List<QuestReward>();
        IsRead = false;
    }

    public string GetTranslatedName()
    {
        return CalberixBackend.Instance.GetLanguageData(Name, true);
    }

    public string GetTranslatedQuestGiver()
    {
        return CalberixBackend.Instance.GetLanguageData(QuestGiver, true);
    }

    public string GetTranslatedDescription()
    {
        return CalberixBackend.Instance.GetLanguageData(Description, true);
    }

    /// <summary>
    /// The first task still going on, or null when none is.
    /// </summary>
    public Task GetActiveTask()
    {
        return ListTasks.Find(x => x.Status == QuestEnums.Status.OnGoing);
    }
}

/// <summary>
/// What a quest gives when it is done: an item (rewardString is its ID), money, or a character who
/// joins.
/// </summary>
[Serializable]
public class QuestReward
{
    public QuestEnums.RewardType RewardType;
    public string rewardString;
    public int rewardNumber;

    public QuestReward()
    {
        RewardType = QuestEnums.RewardType.Item;
        rewardString = string.Empty;
        rewardNumber = 0;
    }
}
