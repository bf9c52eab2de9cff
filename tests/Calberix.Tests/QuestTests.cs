/*
 * Checks the quest manager's bookkeeping through its singleton, using quests built in the test and
 * added to its table. Progress is written out with GetUpdatedDataQuest and read back with
 * InitDataQuest, so a round trip must keep each task's status and which quests are active or
 * finished. Lookups that match nothing, a dialogue or a task id, must change nothing. A
 * TaskChecker must hide its object once its task is done.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The quest manager's rules that the story (StoryTests) does not reach: a finished quest and a side quest in saved
/// progress, tasks that do not match, task checkers.
/// </summary>
public class QuestTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test boots the game afresh before it
    /// runs.
    /// </summary>
    public QuestTests()
    {
        Game.Boot();
    }

    /// <summary>
    /// Each task's objective and finish dialogue come from its id, so task "A" is finished by the
    /// dialogue "A_talk". The quest's id is also its name.
    /// </summary>
    static Quest NewQuest(string id, QuestEnums.StoryType type, params string[] tasks)
    {
        var quest = new Quest { QuestID = id, Name = id, QuestType = type };
        foreach (string task in tasks)
            quest.ListTasks.Add(new Task { TaskID = task, Objective = task + "_obj", FinishDialogue = task + "_talk" });
        return quest;
    }

    /// <summary>The game's quest manager, with the quests added to its table.</summary>
    static QuestManager Manager(params Quest[] quests)
    {
        // The quests go into the singleton's table, where the later StartQuest and InitDataQuest
        // calls look them up by id.
        foreach (Quest quest in quests)
            QuestManager.Instance.QuestData.AddValue(quest);
        return QuestManager.Instance;
    }

    [Fact]
    public void SavedProgressComesBackTaskForTask()
    {
        QuestManager manager = Manager(NewQuest("MQ-1", QuestEnums.StoryType.Main, "A", "B"), NewQuest("SQ-1", QuestEnums.StoryType.Side, "S"));
        // The saved list holds MQ-1 and no tasks (null), so the quest starts at its first task, A,
        // which must then be OnGoing.
        manager.InitDataQuest(new List<SavedQuest> { new SavedQuest("MQ-1") }, null);
        Assert.Equal(QuestEnums.Status.OnGoing, manager.GetTaskByKey("A").Status);
        manager.FinishTask("A");
        manager.StartQuest("SQ-1");
        manager.FinishTask("S");

        List<SavedQuest> quests;
        List<SavedTask> tasks;
        // The two out lists are fed straight back into InitDataQuest. A is Done and B OnGoing, so
        // MQ-1 stays active, and SQ-1, whose only task is done, comes back finished.
        manager.GetUpdatedDataQuest(out quests, out tasks);
        manager.InitDataQuest(quests, tasks);

        Assert.Equal("MQ-1", manager.GetActiveQuest()[0].QuestID);
        Assert.Equal(QuestEnums.Status.Done, manager.GetTaskByKey("A").Status);
        Assert.Equal(QuestEnums.Status.OnGoing, manager.GetTaskByKey("B").Status);
        Assert.Equal("SQ-1", manager.GetFinishQuest()[0].QuestID);
    }

    [Fact]
    public void ADialogueThatIsNotTheTasksFinishesNothing_NorDoesAnUnknownTask()
    {
        QuestManager manager = Manager(NewQuest("MQ-1", QuestEnums.StoryType.Main, "A"));
        manager.StartQuest("MQ-1");
        // MQ-404 is in no table, so starting it must add nothing: only MQ-1 stays active and
        // GetQuestByKey returns null for it.
        manager.StartQuest("MQ-404");

        // "Other_talk" is no task's finish dialogue and "Z" is no task's id, so A must stay
        // OnGoing.
        manager.CheckTaskDialog("Other_talk");
        manager.FinishTask("Z");

        Assert.Single(manager.GetActiveQuest());
        Assert.Equal(QuestEnums.Status.OnGoing, manager.GetTaskByKey("A").Status);
        Assert.Null(manager.GetQuestByKey("MQ-404"));
    }

    [Fact]
    public void ATaskCheckerHidesItsObjectOnceTheTaskIsDone()
    {
        QuestManager manager = Manager(NewQuest("MQ-1", QuestEnums.StoryType.Main, "A", "B"));
        manager.StartQuest("MQ-1");
        var marker = new GameObject("Marker");
        // The marker is made inactive before TaskChecker is added, so TaskID is set before the
        // component is first enabled. Each later SetActive(true) runs the check again: with A
        // ongoing the marker stays visible, and with A done it hides itself.
        marker.SetActive(false);
        marker.AddComponent<TaskChecker>().TaskID = "A";

        marker.SetActive(true);
        Assert.True(marker.activeSelf);
        marker.SetActive(false);
        manager.FinishTask("A");
        marker.SetActive(true);
        Assert.False(marker.activeSelf);
    }
}
