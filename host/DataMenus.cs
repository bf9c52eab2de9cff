// The menus' data as the game's assets would hold it, only what the menu jobs' code paths read: the leader's first
// weapon, magic and a grimoire, a potion the shop sells, a herb the alchemist makes it from, iron the blacksmith
// forges the leader's sword from, their recipes, what the swords add, the shop and the blacksmith's level with the
// recipes he teaches (one above his level), the alchemist's level with the recipe she teaches, two companions who can
// join the party (with their character prefabs), and the dialogues of the start room's merchants. Named plainly;
// nothing else is made up.
using System.Linq;
using System.Collections.Generic;
using Calberix.core;
using Calberix.database;
using DialoguerCore;
using UnityEngine;

public static partial class GameData
{
    public const string Potion = "Potion", Herb = "Herb", Iron = "Iron";
    public const int PotionPrice = 30, HerbPrice = 4;
    /// <summary>The leader's first weapon, and the one the blacksmith forges for him.</summary>
    public const string WoodenSword = "Wooden_Sword", Sword = "Iron_Sword";
    /// <summary>What the swords add to their wielder (the iron one adds to his attack and, heavier, takes from his agility).</summary>
    public const int WoodenSwordStrength = 2, SwordAttack = 5, SwordAgility = -1;
    /// <summary>A sword the blacksmith teaches but cannot forge yet (its recipe is above his level).</summary>
    public const string SteelSword = "Steel_Sword";
    /// <summary>The leader's element (the battle's data gives it him), and the magic he knows from the start (a locked magic without requirements).</summary>
    public const Element LeaderElement = Element.Fire;
    public const int FirstMagic = 101;
    public const string FirstMagicName = "Tine";
    /// <summary>A grimoire (locked magic) the leader learns once his INT reaches GrimoireIntelligence.</summary>
    public const int GrimoireMagic = 102;
    public const string GrimoireMagicName = "Tinemor";
    public const int LeaderIntelligence = 5, GrimoireIntelligence = 8;
    public const string PotionRecipe = "BP_Potion", SwordRecipe = "BP_Iron_Sword", SteelSwordRecipe = "BP_Steel_Sword";
    public const int PotionRecipePrice = 5, SwordRecipePrice = 40;
    public const string Shop = "Shop_Tel_Harran", Smith = "Smith_Tel_Harran", Alchemist = "Alchemist_Tel_Harran";
    public const int AlchemistLevel = 1;
    /// <summary>Companions who can join (PartyManager.AddNewCharacter): one into the formation, one into the reserve.</summary>
    public const string Companion = "1", Reserve = "2";

    // ---- dialogues (by number) ----
    /// <summary>The shop keeper greets and opens the shop.</summary>
    public const int ShopKeeperTalk = 40;
    /// <summary>The blacksmith opens his screen (teaching his recipe on the first visit).</summary>
    public const int SmithTalk = 41;
    /// <summary>The storage chest opens storage.</summary>
    public const int StorageChestTalk = 42;
    /// <summary>The alchemist opens her screen (teaching her recipe on the first visit).</summary>
    public const int AlchemistTalk = 43;

    /// <summary>The menus' entries of the Database (called from Build).</summary>
    public static void AddMenus(Database db)
    {
        var potion = AddHealingItem(db, Potion, 25);
        potion.BuyPrice = PotionPrice;
        potion.SellPrice = PotionPrice / 2;
        db.MaterialItemData.AddValue(new CraftingMaterial { _ID = Herb, Name = Herb, ItemType = Item.Type.CraftingMaterial, Weight = 1, BuyPrice = HerbPrice, SellPrice = HerbPrice / 2 });
        db.MaterialItemData.AddValue(new CraftingMaterial { _ID = Iron, Name = Iron, ItemType = Item.Type.CraftingMaterial, Weight = 2 });
        var woodenSword = new EquipmentDataModel { ID = WoodenSword, Name = "Wooden Sword" };
        woodenSword.Attributes.Add(new AttributeValue { AttributeType = Attribute.STR, value = WoodenSwordStrength });
        db.EquipmentDatabase.AddValue(woodenSword);
        var sword = new EquipmentDataModel { ID = Sword, Name = "Iron Sword" };
        sword.Attributes.Add(new AttributeValue { AttributeType = Attribute.PhysicalAttack, value = SwordAttack });
        sword.Attributes.Add(new AttributeValue { AttributeType = Attribute.AGI, value = SwordAgility });
        db.EquipmentDatabase.AddValue(sword);
        db.EquipmentDatabase.AddValue(new EquipmentDataModel { ID = SteelSword, Name = "Steel Sword" });
        db.ShopModelData.AddValue(new ShopDataModelTest { _ID = Shop, AllItemID = new List<string> { Potion, Herb } });
        db.BlueprintData.AddValue(Recipe(PotionRecipe, BluePrint.Type.Alchemy, Potion, PotionRecipePrice, Herb, 2, string.Empty));
        db.BlueprintData.AddValue(Recipe(SwordRecipe, BluePrint.Type.Crafting, Sword, SwordRecipePrice, Iron, 1, Leader));
        var steel = Recipe(SteelSwordRecipe, BluePrint.Type.Crafting, SteelSword, SwordRecipePrice, Iron, 1, Leader);
        steel.Level = 2;
        db.BlueprintData.AddValue(steel);
        db.MerchantLevelDatabase.AddValue(new MerchantLevel { ID = Smith, Level = 1, BasicRecipes = new List<string> { SwordRecipe, SteelSwordRecipe } });
        db.MerchantLevelDatabase.AddValue(new MerchantLevel { ID = Alchemist, Level = AlchemistLevel, BasicRecipes = new List<string> { PotionRecipe } });

        for (int i = 0; i < db.PartyData.Count; i++)
        {
            PartyDataModelTest leader = db.PartyData.Get(i);
            if (leader.ID != Leader)
                continue;
            leader.Equipment = woodenSword;
            leader.LockedMagic.Add(new LockedMagic { Magic = new Magic { ID = FirstMagic, Name = FirstMagicName, Element = LeaderElement, MagicDamageModifier = 1, MagicTargetType = TargetType.Single } });
            leader.NewGameBattleAttributes.Add(new BattleAttributeTest { _Attribute = Attribute.INT, _Value = LeaderIntelligence });
            var grimoire = new LockedMagic { Magic = new Magic { ID = GrimoireMagic, Name = GrimoireMagicName, Element = LeaderElement, MagicDamageModifier = 2, MagicTargetType = TargetType.Single } };
            grimoire.AttributeRequirements.Add(new AttributeValue { AttributeType = Attribute.INT, value = GrimoireIntelligence });
            leader.LockedMagic.Add(grimoire);
        }
        AddCharacter(db, new PartyDataModelTest { ID = Companion, Name = "Aria", Level = 1, Health = 0, Formation = new Vector2(1, 0) });
        AddCharacter(db, new PartyDataModelTest { ID = Reserve, Name = "Bram", Level = 1, Health = 0, Formation = new Vector2(-1, -1) });
        Resources.Register("character/Char" + Companion, Characters.Character(Companion));
        Resources.Register("character/Char" + Reserve, Characters.Character(Reserve));

        AddMenuDialogues();
    }

    /// <summary>
    /// The battle formations on the backend: one a member's class (BattleFormation.FormationClass), handed out in
    /// their order (label 1) when a game is loaded, and the chapters' lists (0 to the 8th) of formations a loaded game leaves out.
    /// </summary>
    public static void BuildFormations(CalberixBackend backend)
    {
        foreach (BattleFormation.FormationClass formationClass in System.Enum.GetValues(typeof(BattleFormation.FormationClass)))
            backend.FormationTemplates.Add(new BattleFormationModel { Index = backend.FormationTemplates.Count, Name = formationClass + " Line", FormationLabel = 1 });
        backend.Formations = Enumerable.Range(0, 9).Select(chapter => new List<string>()).ToArray();
    }

    static BluePrint Recipe(string id, BluePrint.Type type, string result, int price, string material, int amount, string member)
    {
        var recipe = new BluePrint { ID = id, BluePrintType = type, ResultItemID = result, Price = price, Level = 1, CharacterID = member };
        recipe.RequiredItems.Add(new BlueprintRequirement { AllItemID = material, Amount = amount });
        return recipe;
    }

    static void AddMenuDialogues()
    {
        Dialogue(ShopKeeperTalk,
            new TextPhase { name = "Shop keeper", text = "Have a look.", next = 1 },
            new SendMessagePhase { message = "OpenShop", metadata = Shop, next = 2 },
            new EndPhase());
        Dialogue(SmithTalk,
            new SendMessagePhase { message = "OpenBlacksmith", metadata = Smith, next = 1 },
            new EndPhase());
        Dialogue(AlchemistTalk,
            new SendMessagePhase { message = "OpenAlchemy", metadata = Alchemist, next = 1 },
            new EndPhase());
        Dialogue(StorageChestTalk,
            new SendMessagePhase { message = "OpenStorage", metadata = string.Empty, next = 1 },
            new EndPhase());
    }
}
