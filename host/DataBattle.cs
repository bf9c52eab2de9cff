// The battle's entries of the game's data as the host makes it (the real asset is not here): the battle's tuning
// constants, the attribute points a level gives, the leader's battle commands, the test wolf (its model, its pack)
// and the den where it roams, a dungeon room of its own reached by the game's teleport. Named plainly; the numbers
// are the host's, not the game's.
using System.Collections.Generic;
using Calberix.core;
using Calberix.database;
using UnityEngine;

public static partial class GameData
{
    /// <summary>The den: a dungeon with one room where the wolf roams; its battles are fought in its own arena.</summary>
    public const string DenArea = "Wolf Den", DenRoom = "Wolf_Den_Hall", DenPortal = "Portal_south";
    public const string TestWolf = "TestWolf", WolfModel = "Wolf";
    /// <summary>The wolf's health, its pack's bonus experience (enough for the leader's second level).</summary>
    public const int WolfHealth = 16, WolfPackExp = 15, Level2Points = 3;

    /// <summary>The battle's healing effect and the skills' hit (pooled), which an item or skill may show.</summary>
    public const string HealEffect = "Heal", SkillEffect = "Skill Hit";
    /// <summary>
    /// The leader's two skills: a bite that takes a share of the foe's most health (percent), a strike of a set damage.
    /// </summary>
    public const string BiteSkill = "Rending_Bite", StrikeSkill = "Stone_Strike";
    public const int BitePercent = 5, StrikeDamage = 2;
    /// <summary>The leader's vitality, enough to last a battle of eight turns against the wolf.</summary>
    public const int LeaderVitality = 2;
    /// <summary>The power of the leader's first spell in battle.</summary>
    public const int SpellPower = 4;

    /// <summary>The arenas in the battle arena bundle: the den's, and the arena city's (tournament rounds).</summary>
    public static readonly string[] Arenas = { "Arena " + DenArea, "Arena " + ArenaArea };
    public static readonly string[] MonsterModels = { WolfModel };

    public static void AddBattle(Database db)
    {
        // The battle's tuning constants (percentages).
        foreach (var c in new (string name, float value)[]
        {
            ("GoodDamage", 100), ("BadDamage", 50), ("PerfectDamage", 150), ("CriticalDamage", 150),
            ("GoodHitRate", 100), ("BadHitRate", 80), ("ElementStrong", 150), ("ElementWeak", 50), ("WeaponStrong", 150), ("WeaponWeak", 50),
            ("TimedDefPerfectDamage", 0), ("TimedDefGoodDamage", 50), ("TimedDefMissDamage", 100),
            ("MinimalAgro", 1), ("AgroBaseFront", 10), ("AgroBaseBack", 5), ("AgroBaseReserve", 1), ("MinBattleExpPercentage", 50),
        })
            AddConstant(db, c.name, c.value);
        db.AttributePointData.AddValue(new AttributePoint { Level = 2, Point = Level2Points });
        // The tutorial the battle opens the first time a member's attack is interrupted.
        AddTutorial(db, "Interrupt");

        // The leader's element (the status bar shows it) and command panel: attack on the main panel's right, the enemy
        // info at its corner (panel 1, slot 2), guard and flee on the down panel; on the left panel the start item (slot 0)
        // and his first spell (AddLeaderSkills puts two skills beside them). The companions have an element too, and the
        // attack, the info and the guard.
        PartyDataModelTest leader = db.PartyData.Get(0);
        leader.NewGameCharacterElements.Add(new ElementModelTest { Element = Element.Fire });
        leader.NewGameCommands.Add(new CommandDataTest { PanelPos = CommandPos.Right, SlotPos = CommandPos.Right, CommandType = CommandTypes.Attack, CommandValue = 1 });
        leader.NewGameCommands.Add(new CommandDataTest { PanelPos = CommandPos.Right, SlotPos = CommandPos.Down, CommandType = CommandTypes.Info });
        leader.NewGameCommands.Add(new CommandDataTest { PanelPos = CommandPos.Down, SlotPos = CommandPos.Up, CommandType = CommandTypes.Guard });
        leader.NewGameCommands.Add(new CommandDataTest { PanelPos = CommandPos.Down, SlotPos = CommandPos.Right, CommandType = CommandTypes.Flee });
        leader.NewGameCharacterItems.Add(new CharacterItemModelTest { Index = 0, HealingAndMagicItemID = StartItem, Stack = 0 });
        leader.NewGameCommands.Add(new CommandDataTest { PanelPos = CommandPos.Left, SlotPos = CommandPos.Up, CommandType = CommandTypes.Item, CommandValue = 0 });
        leader.NewGameCommands.Add(new CommandDataTest { PanelPos = CommandPos.Left, SlotPos = CommandPos.Right, CommandType = CommandTypes.Magic, CommandValue = FirstMagic });
        Magic spell = leader.LockedMagic.Find(m => m.Magic.ID == FirstMagic).Magic;
        spell.CastingMagicEffect = "Casting";
        spell.AttackMagicEffect = "Bolt";
        spell.HitPercentage = 100;
        spell.MagicDamageModifier = SpellPower;
        leader.NewGameBattleAttributes.Add(new BattleAttributeTest { _Attribute = Attribute.VIT, _Value = LeaderVitality });
        for (int i = 1; i < db.PartyData.Count; i++)
        {
            PartyDataModelTest member = db.PartyData.Get(i);
            if (member.NewGameCharacterElements.Count == 0)
                member.NewGameCharacterElements.Add(new ElementModelTest { Element = Element.Water });
            member.NewGameCommands.AddRange(leader.NewGameCommands.GetRange(0, 3));
        }

        var wolf = new EncounterDataModel { ID = TestWolf, Name = TestWolf, PrefabName = WolfModel, baseLevel = 1, BattleGrowth = new List<BattleGrowthDataTest>() };
        db.EncounterData.AddValue(wolf);
        var pack = new EncounterPartyDataModelTest { _ID = TestWolfPack, Name = TestWolfPack, ExperiencePoint = WolfPackExp };
        pack.Formations.Add(new EncounterFormationTest { Monster = wolf, Position = new Vector2(1, 1), ReplaceHealth = true, HealthMonster = WolfHealth });
        db.EncounterPartyData.AddValue(pack);
        AddLeaderSkills(db);
    }

    /// <summary>
    /// The leader's two skills, known from the start (no requirement to learn them), on the left panel's down and left
    /// slots; the magic page lists them above his spells.
    /// </summary>
    static void AddLeaderSkills(Database db)
    {
        PartyDataModelTest leader = db.PartyData.Get(0);
        foreach (var (id, type, value, pos) in new[] { (BiteSkill, BuffType.DAMAGE_TARGET_MAXHP_PRECENTAGE, -BitePercent, CommandPos.Down), (StrikeSkill, BuffType.INSTANT_DAMAGE, StrikeDamage, CommandPos.Left) })
        {
            var skill = new NormalSkill { IdSkill = id, Name = id, NormalSkillParticle = SkillEffect, CommandValue = CalberixUtility.GetUniqueSymbol(id) };
            skill.BuffsChance.Add(new BuffChance { Chance = 100, BuffEffect = new Buff { _ID = 90 + (int)pos, _MetaId = 90 + (int)pos, Name = id, Type = type, value = value, StatusType = StatusType.Debuff } });
            leader.LockedSkill.Add(new LockedSkill { Skill = skill });
            leader.NewGameCommands.Add(new CommandDataTest { PanelPos = CommandPos.Left, SlotPos = pos, CommandType = CommandTypes.Skill, CommandValue = skill.CommandValue });
        }
    }

    /// <summary>The den on the map: its room, where the wolf pack roams, and the way back to the start room.</summary>
    public static void AddDen(MapTables map)
    {
        var den = AddArea(map, DenArea, AreaTest.AreaTypes.Dungeon);
        den.areaMonsters.Add(TestWolf);
        var hall = AddRoom(map, den, DenRoom);
        hall.dungeonMonsters.Add(new DungeonMonster { monsterID = TestWolfPack });
        AddConnection(map, hall, DenPortal, StartRoom, StartPortal);
        Rooms.Register(DenArea, AreaTest.AreaTypes.Dungeon, DenHall());
    }

    /// <summary>The den's room: its portal, and the wolf standing north of it (its touch starts a battle).</summary>
    static GameObject DenHall()
    {
        var room = new GameObject(DenRoom);
        room.SetActive(false);
        BattleArena.Child(room, "Camera").AddComponent<Camera>();
        var portal = BattleArena.Child(room, DenPortal);
        portal.transform.localPosition = new Vector3(0f, 0f, -8f);
        portal.AddComponent<BoxCollider>().isTrigger = true;
        portal.AddComponent<PortalTrigger>().arriveOffset = new Vector3(0f, 0f, 2f);
        var monster = BattleArena.Child(room, WolfModel);
        monster.transform.localPosition = new Vector3(0f, 0f, 2f);
        monster.AddComponent<BoxCollider>();
        monster.AddComponent<MonsterTrigger>();
        BattleArena.Child(monster, "Behavior").AddComponent<EncounterBehavior>();
        return Engine.MakePrefab(room);
    }
}
