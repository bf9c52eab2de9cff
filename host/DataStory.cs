// The story's data as the game's assets would hold it, only what the story jobs' code paths read: the dialogues
// (handed to Dialoguer; the real ones come from the dialogue asset and are started by number here, since the
// generated enum of their names is not here), the first quest's tasks and rewards, a treasure chest, a tutorial,
// a story event and the rules of the start area. Named plainly; nothing else is made up.
using System.Collections.Generic;
using Calberix.database;
using DialoguerCore;
using UnityEngine;

public static partial class GameData
{
    // ---- dialogues (by number) ----
    /// <summary>Finn greets the player and remembers it (AddFact MetFinn); starting it finishes the first task.</summary>
    public const int FinnGreeting = 1;
    /// <summary>Finn asks for help: Yes runs a rule query that finishes the second task; No ends.</summary>
    public const int FinnAsks = 2;
    /// <summary>A sign that opens the talking tutorial.</summary>
    public const int TutorialSign = 3;
    /// <summary>A gift of items: the chest window shows what was given.</summary>
    public const int Gift = 4;
    /// <summary>What Finn says in the story cutscene.</summary>
    public const int CutsceneLine = 5;
    /// <summary>The gate's warning, chosen by a rule once the player has met Finn.</summary>
    public const int GateWarning = 6;

    public const string Finn = "Finn";
    public const string MetFinn = "MetFinn";
    public const string GateTalked = "GateTalked";
    public const string HelpConcept = "FinnHelp";
    public const string GateTrigger = "ArenaGate";
    public const string WellTrigger = "ArenaWell";
    /// <summary>The fact the game's response ErisLittleTripProgressing counts up.</summary>
    public const string WishFact = "ErisLittleTripProgress";
    /// <summary>The well answers wishes while the count is at most this.</summary>
    public const int Wishes = 2;

    // ---- quest, chest, tutorial, story ----
    public const string SecondTask = FirstQuest + "_2";
    public const int QuestRewardGold = 50;
    public const string ArenaChest = "Chest_Arena";
    public const int ArenaChestStack = 3;
    public const string TalkingTutorial = "Talking";
    public const int TalkingTutorialPages = 2;
    /// <summary>The story event whose trigger plays the opening video, which the Finn Arrives sequence follows.</summary>
    public const string FinnArrivesEvent = "E-0101";
    public const string FinnArrivesTrigger = "FinnArrives";
    /// <summary>The story's next event, which the first one opens once triggered (no room here holds its trigger).</summary>
    public const string GateClosesEvent = "E-0102";
    public const string FinnArrivesCutscene = "Story/Finn Arrives";
    public const string OpeningVideo = "Story/Opening Video";
    /// <summary>A cutscene whose end hands the world back through the gate's warning.</summary>
    public const string GateCloses = "Story/Gate Closes";
    /// <summary>The start room's music once the gate has warned the player (GateTalked).</summary>
    public const WwiseManager.BGM GateMusic = WwiseManager.BGM.Kael_Market;

    /// <summary>The story's entries of the Database (called from Build).</summary>
    public static void AddStory(Database db)
    {
        db.TreasureChestDatabase.AddValue(new TreasureChestModel
        {
            ID = ArenaChest,
            Treasures = new List<TreasureChest> { new TreasureChest { AllItemID = StartItem, Amount = ArenaChestStack } }
        });
        db.TutorialData.AddValue(new TutorialSteps { Name = TalkingTutorial, Title = TalkingTutorial, TutorialPrefab = TalkingTutorial });
        var next = new QuestWorldEvents(GateTrigger, GateCloses);
        db.storyData.AddValue(new StoryData { ID = FinnArrivesEvent, Scene = new QuestWorldEvents(FinnArrivesTrigger, OpeningVideo), SceneActiveAfterTrigger = { next } });
        var gate = new StoryData { ID = GateClosesEvent, Scene = next };
        db.storyData.AddValue(gate);
        AddDialogues();
        AddJoinAndEnding(db, gate);
    }

    // ---- the companions joining and the ending (StoryCutscenes) ----
    /// <summary>Aria asks to join with Bram: Yes plays the companions' cutscene. By number.</summary>
    public const int CompanionsAsk = 180;
    /// <summary>The herald asks whether the journey ends: Yes plays the ending.</summary>
    public const int HeraldAsks = 181;
    public const string CompanionsJoined = "CompanionsJoined";
    /// <summary>The story events whose triggers play the two cutscenes: the gate's event opens the joining, which opens the ending.</summary>
    public const string CompanionsJoinEvent = "E-0103", EndingEvent = "E-0199";
    public const string CompanionsJoinTrigger = "CompanionsJoin", EndingTrigger = "Ending";

    static void AddJoinAndEnding(Database db, StoryData before)
    {
        var join = new StoryData { ID = CompanionsJoinEvent, Scene = new QuestWorldEvents(CompanionsJoinTrigger, StoryCutscenes.CompanionsJoin) };
        var ending = new QuestWorldEvents(EndingTrigger, StoryCutscenes.Ending);
        before.SceneActiveAfterTrigger.Add(join.Scene);
        join.SceneActiveAfterTrigger.Add(ending);
        db.storyData.AddValue(join);
        db.storyData.AddValue(new StoryData { ID = EndingEvent, Scene = ending });
        Dialogue(CompanionsAsk,
            new TextPhase { name = "Aria", text = "May Bram and I travel with you?", choices = new[] { "Yes", "No" }, choiceNext = new[] { 1, 3 } },
            new SendMessagePhase { message = "AddFact", metadata = CompanionsJoined + "|1", next = 2 },
            new SendMessagePhase { message = "PlayCutscene", metadata = StoryCutscenes.CompanionsJoin, next = 3 },
            new EndPhase());
        Dialogue(HeraldAsks,
            new TextPhase { name = "Herald", text = "Is your journey at its end?", choices = new[] { "Yes", "No" }, choiceNext = new[] { 1, 2 } },
            new SendMessagePhase { message = "PlayCutscene", metadata = StoryCutscenes.Ending, next = 2 },
            new EndPhase());
    }

    /// <summary>The first quest's tasks: talking to Finn, then agreeing to help him; money and an item as reward.</summary>
    public static void AddStoryQuests(QuestDatabase quests)
    {
        for (int i = 0; i < quests.Count; i++)
        {
            Quest quest = quests.Get(i);
            if (quest.QuestID != FirstQuest)
                continue;
            quest.ListTasks[0].FinishDialogue = FinnGreeting.ToString();
            quest.ListTasks.Add(new Task { TaskID = SecondTask, Objective = SecondTask });
            quest.Rewards.Add(new QuestReward { RewardType = QuestEnums.RewardType.Money, rewardNumber = QuestRewardGold });
            quest.Rewards.Add(new QuestReward { RewardType = QuestEnums.RewardType.Item, rewardString = StartItem, rewardNumber = 1 });
        }
    }

    /// <summary>The start area's rules (the world scene's RuleDatabase loads those of the area it enters).</summary>
    public static void AddStoryRules(RulesDatabase rules)
    {
        // Talking to Finn once he has greeted the player: his question.
        rules.AddValue(Rule(FinnAsks.ToString(),
            new[] { Is("Concept", CalberixUtility.GetUniqueSymbol("NPCDialog")), Is(MetFinn, 1) }));
        // Walking into the gate after meeting Finn: the warning, and the fact that it was given.
        rules.AddValue(Rule(GateWarning.ToString(),
            new[] { Is("Concept", CalberixUtility.GetUniqueSymbol("OnDialogTriggerEnter")), Is("TriggerID", CalberixUtility.GetUniqueSymbol(GateTrigger)), Is(MetFinn, 1) },
            new Fact(GateTalked, 1)));
        // Wishing at the well, a few times only.
        rules.AddValue(Rule("ErisLittleTripProgressing",
            new[] { Is("TriggerID", CalberixUtility.GetUniqueSymbol(WellTrigger)), new CriterionStatic { Criterion = WishFact, Fa = 0, Fb = Wishes - 1 } }));
        // Agreeing to help Finn finishes the second task.
        rules.AddValue(Rule("-FinishTask " + SecondTask, new[] { Is("Concept", CalberixUtility.GetUniqueSymbol(HelpConcept)) }));
    }

    static Rule Rule(string response, CriterionStatic[] criteria, params Fact[] facts)
    {
        return new Rule
        {
            Name = response,
            ResponseName = response,
            AreaName = StartArea,
            Criterions = new List<CriterionStatic>(criteria),
            ApplyFacts = new List<Fact>(facts)
        };
    }

    static CriterionStatic Is(string key, double value)
    {
        return new CriterionStatic { Criterion = key, Fa = value, Fb = value };
    }

    static void AddDialogues()
    {
        Dialogue(FinnGreeting,
            new TextPhase { name = Finn, text = "Welcome to Tel Harran.", next = 1 },
            new SendMessagePhase { message = "AddFact", metadata = MetFinn + "|1", next = 2 },
            new EndPhase());
        Dialogue(FinnAsks,
            new TextPhase { name = Finn, text = "Will you help me?", choices = new[] { "Yes", "No" }, choiceNext = new[] { 1, 2 } },
            new SendMessagePhase { message = "Query", metadata = "Concept;" + CalberixUtility.GetUniqueSymbol(HelpConcept), next = 2 },
            new EndPhase());
        Dialogue(TutorialSign,
            new SendMessagePhase { message = "TutorialPopUp", metadata = TalkingTutorial, next = 1 },
            new EndPhase());
        Dialogue(Gift,
            new TextPhase { name = Finn, text = "Take these.", next = 1 },
            new SendMessagePhase { message = "GetItems", metadata = StartItem + ",2", next = 2 },
            new EndPhase());
        Dialogue(CutsceneLine,
            new TextPhase { name = Finn, text = "There you are!", next = 1 },
            new EndPhase());
        Dialogue(GateWarning,
            new TextPhase { name = Finn, text = "The gate is closed for now.", next = 1 },
            new EndPhase());
    }

    static void Dialogue(int id, params DialoguePhase[] phases)
    {
        var dialogue = new DialoguerDialogue { name = id.ToString() };
        dialogue.phases.AddRange(phases);
        DialoguerDataManager.AddDialogue(id, dialogue);
    }
}
