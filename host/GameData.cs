// The game's data asset as the host makes it: the Database ScriptableObject with every table present and only the
// few entries that the start and a new game read. The engine would load these from the game's asset files, which are
// not here; nothing beyond what the code path reads is made up. Other areas add their entries in their own files
// (public static partial class GameData) through the small Add methods or straight on the tables.
using System.Collections.Generic;
using System.Reflection;
using Calberix.database;
using UnityEngine;

public static partial class GameData
{
    /// <summary>The player's character: NewGameInitiation adds character "0".</summary>
    public const string Leader = "0";
    /// <summary>Where a new game starts (NewGameInitiation's WorldState).</summary>
    public const string StartArea = "Tel Harran";
    public const string StartRoom = "Tel_Harran_Jubla_Arena";
    public const string StartPortal = "Portal_west";
    /// <summary>The first quest that NewGameInitiation starts.</summary>
    public const string FirstQuest = "MQ-0101";
    /// <summary>The one starting item of the inventory record, a plain healing item.</summary>
    public const string StartItem = "Healing_1";
    public const int StartItemStack = 2;
    public const int NewGameCash = 100;

    /// <summary>The Database with every table present (empty) and the entries of the start.</summary>
    public static Database Build()
    {
        var db = ScriptableObject.CreateInstance<Database>();
        db.name = "Database";
        foreach (FieldInfo field in typeof(Database).GetFields())
        {
            if (typeof(ScriptableObject).IsAssignableFrom(field.FieldType))
            {
                var table = ScriptableObject.CreateInstance(field.FieldType);
                table.name = field.Name;
                field.SetValue(db, table);
            }
        }

        AddCharacter(db, new PartyDataModelTest { ID = Leader, Name = "Player", Level = 1, Health = 0, Formation = new Vector2(0, 0) });
        AddHealingItem(db, StartItem, 10);
        db.inventoryData.AddValue(new InventoryModel
        {
            NewGameCash = NewGameCash,
            item = new List<InventoryModel.ItemID> { new InventoryModel.ItemID { AllItemID = StartItem, Stack = StartItemStack } }
        });
        AddConstant(db, "WeightLevel_1", 50);
        AddTutorial(db, "Assign Grimoire");
        Explore.Data(db);
        AddMinigames(db);
        AddMiniGames(db);
        BuildFromParts(db);
        AddStory(db);
        AddMenus(db);
        AddBattle(db);
        return db;
    }

    /// <summary>The quest table that QuestManager holds: the first quest with one task.</summary>
    public static QuestDatabase BuildQuests()
    {
        var quests = ScriptableObject.CreateInstance<QuestDatabase>();
        quests.name = "QuestData";
        AddQuest(quests, FirstQuest, FirstQuest + "_1");
        BuildQuestsFromParts(quests);
        AddStoryQuests(quests);
        return quests;
    }

    /// <summary>Other areas' entries: each part file adds a method body here (partial methods).</summary>
    static partial void BuildFromParts(Database db);
    static partial void BuildQuestsFromParts(QuestDatabase quests);

    public static void AddCharacter(Database db, PartyDataModelTest character)
    {
        db.PartyData.AddValue(character);
    }

    /// <summary>A healing consumable that restores a percent of health, shown in battle with the healing effect.</summary>
    public static ConsumableHealing AddHealingItem(Database db, string id, int healthPercent)
    {
        var item = new ConsumableHealing { _ID = id, Name = id, Weight = 1, ItemParticle = "Particle/Item/Healing/" + HealEffect };
        item.RestoredAttributes.Add(new ConsumableHealing.RestoredAttribute { ItemID = id, _Attribute = Calberix.core.Attribute.Health, Value = healthPercent });
        db.ConsumableHealingItemData.AddValue(item);
        return item;
    }

    public static void AddConstant(Database db, string name, float value)
    {
        db.constantValueFormula.AddValue(new ConstantPercentageValueDataModel { Name = name, Value = value });
    }

    public static void AddTutorial(Database db, string name)
    {
        db.TutorialData.AddValue(new TutorialSteps { Name = name, Title = name });
    }

    /// <summary>A text of the language table: one entry per language given.</summary>
    public static void AddText(Database db, string id, params (Language language, string text)[] texts)
    {
        var data = new LanguageData { ID = id };
        foreach (var t in texts)
            data.languages.Add(new Languages { Language = t.language, Data = t.text });
        db.LanguageDatabase.AddValue(data);
    }

    public static Quest AddQuest(QuestDatabase quests, string id, params string[] taskIds)
    {
        var quest = new Quest { QuestID = id, Name = id };
        foreach (string task in taskIds)
            quest.ListTasks.Add(new Task { TaskID = task, Objective = task });
        quests.AddValue(quest);
        return quest;
    }
}
