using System.Collections.Generic;
using System.Reflection;
using Calberix.database;
using UnityEngine;
using Xunit;

public class DataTests
{
    static ScriptableDatabase<T> Table<T>(string id, params T[] items)
    {
        var db = ScriptableObject.CreateInstance<ScriptableDatabase<T>>();
        db.DatabaseID = id;
        foreach (T item in items)
            db.AddValue(item);
        return db;
    }

    static CommandData Command(string character, int value)
    {
        return new CommandData(0, character, CommandPos.Up, CommandPos.Up) { CommandValue = value };
    }

    static DatabaseQuery QueryOver(params Object[] databases)
    {
        var go = new GameObject("Query");
        go.SetActive(false);
        var query = go.AddComponent<DatabaseQuery>();
        typeof(DatabaseQuery).GetField("databaseFile", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(query, databases);
        go.SetActive(true);
        return query;
    }

    [Fact]
    public void QueryFiltersTheItemsOfADatabaseFoundByItsID()
    {
        Engine.Reset();
        QueryOver(Table("commands", Command("0", 3), Command("1", 7), Command("2", 9)));

        CommandData[] greater = DatabaseQuery.Instance.Query<CommandData>("commands", new[] { "CommandValue" }, Condition.GREATER, 5);
        Assert.Equal(new[] { "1", "2" }, System.Array.ConvertAll(greater, c => c.CharacterID));

        CommandData[] lessOrSame = DatabaseQuery.Instance.Query<CommandData>("commands", new[] { "CommandValue" }, Condition.LESSANDSAME, 7);
        Assert.Equal(new[] { "0", "1" }, System.Array.ConvertAll(lessOrSame, c => c.CharacterID));

        Assert.Equal(3, DatabaseQuery.Instance.Query<CommandData>("commands").Length);
    }

    [Fact]
    public void QueryThroughAListFieldReturnsTheMatchingInnerItems()
    {
        Engine.Reset();
        var first = new StoryData { ID = "S1" };
        first.SceneActiveAfterTrigger.Add(new QuestWorldEvents("gate", "OpenGate"));
        first.SceneActiveAfterTrigger.Add(new QuestWorldEvents("well", "DrinkWell"));
        var second = new StoryData { ID = "S2" };
        second.SceneActiveAfterTrigger.Add(new QuestWorldEvents("gate", "CloseGate"));
        QueryOver(Table("story", first, second));

        QuestWorldEvents[] found = DatabaseQuery.Instance.Query<QuestWorldEvents>("story",
            new[] { "SceneActiveAfterTrigger", "WorldTriggerID" }, Condition.EQUAL, "gate");

        Assert.Equal(new[] { "OpenGate", "CloseGate" }, System.Array.ConvertAll(found, e => e.WorldEvent));
    }

    [Fact]
    public void ARepeatedDatabaseIDKeepsTheFirstDatabase()
    {
        Engine.Reset();
        QueryOver(Table("commands", Command("first", 1)), Table("commands", Command("second", 1), Command("third", 1)));

        CommandData[] all = DatabaseQuery.Instance.Query<CommandData>("commands");

        Assert.Single(all);
        Assert.Equal("first", all[0].CharacterID);
    }

    [Fact]
    public void DatabaseGetPastTheEndGivesDefaultAndModifyInsertsAfterTheIndex()
    {
        Engine.Reset();
        var db = Table("commands", Command("a", 1), Command("b", 2), Command("c", 3));

        Assert.Null(db.Get(3));

        db.Modify(0, DataAction.INSERT);
        Assert.Equal(4, db.Count);
        Assert.Equal("a", db.Get(0).CharacterID);
        Assert.Null(db.Get(1));
        Assert.Equal("b", db.Get(2).CharacterID);

        db.Modify(1, DataAction.REMOVE);
        Assert.Equal("b", db.Get(1).CharacterID);
        Assert.Equal("3", db.GetFieldValue(2, "CommandValue"));
    }

    [Fact]
    public void DatabaseSortsItsItemsByAField()
    {
        Engine.Reset();
        var db = Table("commands", Command("b", 2), Command("c", 3), Command("a", 1));

        db.Sort("CommandValue", "Descending");
        Assert.Equal(new[] { "c", "b", "a" }, new[] { db.Get(0).CharacterID, db.Get(1).CharacterID, db.Get(2).CharacterID });

        db.Sort("CharacterID", "Ascending");
        Assert.Equal(new[] { "a", "b", "c" }, new[] { db.Get(0).CharacterID, db.Get(1).CharacterID, db.Get(2).CharacterID });
    }

    [Fact]
    public void GameStatusIsNormalOnlyWhileNoStateIsSet()
    {
        Engine.Reset();
        var status = new GameObject("Status").AddComponent<GlobalGameStatus>();
        Assert.Same(status, GlobalGameStatus.Instance);
        Assert.True(status.IsStateNormal());

        status.StateStatus[(int)GlobalGameStatus.GameState.PAUSE] = true;
        Assert.False(status.IsStateNormal());

        status.StateStatus[(int)GlobalGameStatus.GameState.PAUSE] = false;
        status.StateStatus[(int)GlobalGameStatus.State.Dialogue] = true;
        Assert.False(status.IsStateNormal());
    }
}
