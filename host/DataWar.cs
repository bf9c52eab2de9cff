// The war's entries of the war database as the host makes them (the real asset is not here): three classes (cavalry,
// pikemen and archers, each with its passive, which never fires here) and the two generals of the skirmish, the
// ally's knight on horse and the enemy's pikeman. Named plainly; the numbers are the host's, not the game's.
using System.Collections.Generic;
using Calberix.War;

public static partial class GameData
{
    public const string WarAlly = "W-ALLY", WarEnemy = "W-ENEMY", WarAllyUnit = "ALLY-1", WarEnemyUnit = "ENEMY-1";

    public static IEnumerable<WarClassDataModel> WarClasses()
    {
        yield return WarClass(Calberix.War.WarClass.Cavalry, 30, 10, 12, 120);
        yield return WarClass(Calberix.War.WarClass.Pikeman, 20, 15, 8, 90);
        yield return WarClass(Calberix.War.WarClass.Archer, 20, 8, 10, 100);
    }

    public static IEnumerable<WarCharacterDataModel> WarGenerals()
    {
        yield return new WarCharacterDataModel { ID = WarAlly, Name = "Ally", Class = Calberix.War.WarClass.Cavalry, ModelPrefabID = "Knight", MaxAP = 50 };
        yield return new WarCharacterDataModel { ID = WarEnemy, Name = "Enemy", Class = Calberix.War.WarClass.Pikeman, ModelPrefabID = "Soldier", MaxAP = 50, HP = 1 };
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
}
