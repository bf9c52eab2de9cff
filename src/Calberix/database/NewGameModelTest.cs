using System;
using Calberix.core;

namespace Calberix.database
{
    /// <summary>
    /// An item that a party member carries in one of its item slots at the start of a new game.
    /// </summary>
    [Serializable]
    public class CharacterItemModelTest
    {
        public int Index;
        public string HealingAndMagicItemID;
        public int Stack;

        public CharacterItemModelTest()
        {
            Index = 0;
            HealingAndMagicItemID = string.Empty;
            Stack = 1;
        }
    }

    /// <summary>
    /// An item that an encounter carries in one of its item slots.
    /// </summary>
    [Serializable]
    public class CharacterItemModelEncounterTest
    {
        public int Index;
        public string HealingAndMagicItemID;
        public int Stack;

        public CharacterItemModelEncounterTest()
        {
            Index = 0;
            HealingAndMagicItemID = string.Empty;
            Stack = 1;
        }
    }

    /// <summary>
    /// An item an encounter may drop: how many, and the chance in percent (0 uses the item's
    /// rarity).
    /// </summary>
    [Serializable]
    public class EncounterLootModelTest
    {
        public string AllItemID;
        public int Amount;
        public float Chance;

        public EncounterLootModelTest()
        {
            AllItemID = string.Empty;
            Amount = 1;
            Chance = 0f;
        }
    }

    /// <summary>
    /// A command a party member has in its command panels at the start of a new game.
    /// </summary>
    [Serializable]
    public class CommandDataTest
    {
        public CommandPos PanelPos;
        public CommandPos SlotPos;
        public CommandTypes CommandType;
        public int CommandValue;

        public CommandDataTest()
        {
            PanelPos = CommandPos.Up;
            SlotPos = CommandPos.Up;
            CommandType = CommandTypes.None;
            CommandValue = 0;
        }
    }

    /// <summary>
    /// An upgrade that a party member's weapon or armor has at the start of a new game.
    /// </summary>
    [Serializable]
    public class EquipmentUpgradeModelTest
    {
    }
}
