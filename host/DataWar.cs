// The war's entries of the war database as the host makes them (the real asset is not here): three classes (cavalry,
// pikemen and archers, each with its passive, which never fires here) and the two generals of the skirmish, the
// ally's knight on horse (with his arcana) and the enemy's pikeman, the buffs a defending general takes, and the
// dialogue of the soldier at Ostia. Named plainly; the numbers are the host's, not the game's.
using System.Collections.Generic;
using Calberix.War;

public static partial class GameData
{
    public const string WarAlly = "W-ALLY", WarEnemy = "W-ENEMY", WarAllyUnit = "ALLY-1", WarEnemyUnit = "ENEMY-1";
    /// <summary>The buffs a defending general takes (DefendState: every class, and a pikeman's two more).</summary>
    public const string WarDefendBuff = "WB-DEFEND", WarPikemanStrBuff = "WB-PIKE-STR", WarPikemanCounterBuff = "WB-PIKE-COUNTER";
    /// <summary>The ally's arcana: a charge at a general one road away, and its particle in the war's pool.</summary>
    public const string WarArcana = "WA-CHARGE", WarArcanaParticle = "WarChargeParticle";

    public static IEnumerable<WarBuff> WarBuffs()
    {
        yield return WarBuff(WarDefendBuff, Calberix.core.WarAttribute.DEF, 0.3f);
        yield return WarBuff(WarPikemanStrBuff, Calberix.core.WarAttribute.STR, 0.2f);
        yield return WarBuff(WarPikemanCounterBuff, Calberix.core.WarAttribute.HIT, 0.2f);
    }

    static WarBuff WarBuff(string id, Calberix.core.WarAttribute attribute, float modifier)
    {
        return new WarBuff { ID = id, Name = id, IsBuff = true, Type = WarBuffType.StatModifier, AttributeModified = attribute, modifier = modifier,
            triggerType = WarBuffTriggerType.DefendBuff, duration = 1, popupText = id, popupColor_G = 1f };
    }

    public static IEnumerable<WarClassDataModel> WarClasses()
    {
        yield return WarClass(Calberix.War.WarClass.Cavalry, 30, 10, 12, 120);
        yield return WarClass(Calberix.War.WarClass.Pikeman, 20, 15, 8, 90);
        yield return WarClass(Calberix.War.WarClass.Archer, 20, 8, 10, 100);
    }

    public static IEnumerable<WarCharacterDataModel> WarGenerals()
    {
        // The ally's arcana is ready from the start (its points full); he stands two of the pikeman's blows.
        yield return new WarCharacterDataModel { ID = WarAlly, Name = "Ally", Class = Calberix.War.WarClass.Cavalry, ModelPrefabID = "Knight", MaxAP = 50, AP = 50, HP = 150,
            Arcana = new WarArcanaDataModel { ID = WarArcana, Name = WarArcana, Description = WarArcana, TargetRange = 1, DamageModifier = 1.5f, ParticleName = WarArcanaParticle,
                ArcanaEffects = new List<WarArcanaEffect>() } };
        yield return new WarCharacterDataModel { ID = WarEnemy, Name = "Enemy", Class = Calberix.War.WarClass.Pikeman, ModelPrefabID = "Soldier", MaxAP = 50 };
    }

    static WarClassDataModel WarClass(WarClass warClass, int str, int def, int agi, int hit)
    {
        var data = new WarClassDataModel
        {
            Class = warClass, HP = 100, STR = str, DEF = def, AGI = agi, HIT = hit, Troops = 100,
            ACRegen = 3, MaxAC = 6, AttackRange = warClass == Calberix.War.WarClass.Archer ? 2 : 1,
            CanAttackHidden = warClass == Calberix.War.WarClass.Archer || warClass == Calberix.War.WarClass.Gryphon,
            CanMoveHidden = warClass == Calberix.War.WarClass.Gryphon,
        };
        data.PassiveSkill.Add(new PassiveTypeAndChance { Name = "P", Type = PassiveSkillType.Counter, Chance = 0 });
        return data;
    }

    /// <summary>The soldier at Ostia: a word, then the dialogue's PlayCutscene message plays the war's cutscene.</summary>
    public static void AddWarDialogues()
    {
        var talk = new DialoguerCore.DialoguerDialogue { name = WarBoard.OstiaSoldierTalk.ToString() };
        talk.phases.AddRange(new DialoguerCore.DialoguePhase[]
        {
            new DialoguerCore.TextPhase { name = WarBoard.OstiaSoldier, text = "The enemy is at the gates!", next = 1 },
            new DialoguerCore.SendMessagePhase { message = "PlayCutscene", metadata = WarBoard.OstiaCutscene, next = 2 },
            new DialoguerCore.EndPhase(),
        });
        DialoguerCore.DialoguerDataManager.AddDialogue(WarBoard.OstiaSoldierTalk, talk);
    }
}
