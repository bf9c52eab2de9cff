/*
 * Tracks a character's battle class and maps it to a localized display name. ChangeClass picks the
 * class from a string ID and a tier level from 1 to 3. GetClassName turns the current class into a
 * language key such as Fig-2 and asks the backend for its text. The two methods share only
 * ClassType, so the name follows whichever class was last set by the constructor, ChangeClass or
 * direct assignment.
 */
namespace Calberix.core
{
    public class CharacterClass 
    {
        public BattleClass ClassType;

        public CharacterClass()
        {
        }
        /// <summary>
        /// Sets the class directly, skipping the ID and level mapping that ChangeClass applies.
        /// </summary>
        public CharacterClass(BattleClass type)
        {
            ClassType = type;
        }
        /// <summary>
        /// Each recognised ID names a three-tier line, for example ChangeClass("3", 2) sets Ranger
        /// and ChangeClass("5", 3) sets Berserker. An ID other than "0", "2", "3", "4" or "5", or a
        /// level outside 1 to 3, matches no branch and leaves ClassType as it was.
        /// </summary>
        public void ChangeClass(string ID, int level)
        {
            // IDs are compared as exact strings, so "03" or " 3" matches no branch.
            if (ID == "0")
            {
                if(level == 1)
                {
                    ClassType = BattleClass.Fighter;
                }
                else if(level == 2)
                {
                    ClassType = BattleClass.Warrior;
                }
                else if(level == 3)
                {
                    ClassType = BattleClass.Warlord;
                }
            }
            else if(ID == "2")
            {
                if (level == 1)
                {
                    ClassType = BattleClass.Apprentice;
                }
                else if (level == 2)
                {
                    ClassType = BattleClass.Mage;
                }
                else if (level == 3)
                {
                    ClassType = BattleClass.Sorceress;
                }
            }
            else if (ID == "3")
            {
                if (level == 1)
                {
                    ClassType = BattleClass.Archer;
                }
                else if (level == 2)
                {
                    ClassType = BattleClass.Ranger;
                }
                else if (level == 3)
                {
                    ClassType = BattleClass.Sharpshooter;
                }
            }
            else if (ID == "4")
            {
                if (level == 1)
                {
                    ClassType = BattleClass.Thief;
                }
                else if (level == 2)
                {
                    ClassType = BattleClass.Rogue;
                }
                else if (level == 3)
                {
                    ClassType = BattleClass.Assassin;
                }
            }
            else if (ID == "5")
            {
                if (level == 1)
                {
                    ClassType = BattleClass.Brawler;
                }
                else if (level == 2)
                {
                    ClassType = BattleClass.Barbarian;
                }
                else if (level == 3)
                {
                    ClassType = BattleClass.Berserker;
                }
            }
        }

        public string GetClassName()
        {
            // The key is a three-letter line prefix plus the tier number, so Warlord, the third
            // tier of the "0" line, maps to Fig-3.
            switch(ClassType)
            {
                case BattleClass.Fighter:
                    return CalberixBackend.Instance.GetLanguageData("Fig-1", true);
                case BattleClass.Warrior:
                    return CalberixBackend.Instance.GetLanguageData("Fig-2", true);
                case BattleClass.Warlord:
                    return CalberixBackend.Instance.GetLanguageData("Fig-3", true);
                case BattleClass.Archer:
                    return CalberixBackend.Instance.GetLanguageData("Arc-1", true);
                case BattleClass.Ranger:
                    return CalberixBackend.Instance.GetLanguageData("Arc-2", true);
                case BattleClass.Sharpshooter:
                    return CalberixBackend.Instance.GetLanguageData("Arc-3", true);
                case BattleClass.Apprentice:
                    return CalberixBackend.Instance.GetLanguageData("App-1", true);
                case BattleClass.Mage:
                    return CalberixBackend.Instance.GetLanguageData("App-2", true);
                case BattleClass.Sorceress:
                    return CalberixBackend.Instance.GetLanguageData("App-3", true);
                case BattleClass.Thief:
                    return CalberixBackend.Instance.GetLanguageData("Thi-1", true);
                case BattleClass.Rogue:
                    return CalberixBackend.Instance.GetLanguageData("Thi-2", true);
                case BattleClass.Assassin:
                    return CalberixBackend.Instance.GetLanguageData("Thi-3", true);
                case BattleClass.Brawler:
                    return CalberixBackend.Instance.GetLanguageData("Bra-1", true);
                case BattleClass.Barbarian:
                    return CalberixBackend.Instance.GetLanguageData("Bra-2", true);
                case BattleClass.Berserker:
                    return CalberixBackend.Instance.GetLanguageData("Bra-3", true);
                // Dragoon has a key without a tier suffix, and ChangeClass never sets it, so it
                // only appears when ClassType is assigned another way.
                case BattleClass.Dragoon:
                    return CalberixBackend.Instance.GetLanguageData("Dra", true);

                // Any class without a case here yields an empty string and makes no lookup.
                default:
                    return string.Empty;
            }
        }
    }
}
