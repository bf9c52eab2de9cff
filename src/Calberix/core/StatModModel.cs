namespace Calberix.core
{
    /// <summary>
    /// A member's base attribute values, read and set by attribute (MainCharacter.StatModModel).
    /// </summary>
    public class StatModModel
    {
        readonly MainCharacter _Character;

        public StatModModel(MainCharacter character)
        {
            _Character = character;
        }

        public int GetBaseValue(Attribute type)
        {
            return _Character.BaseStats[(int)type];
        }

        /// <summary>
        /// Sets the base value of an attribute the member has (one it has none of is left out); its
        /// attributes are worked out again when it takes up its weapon (SelectLoadedEquippedWeapon).
        /// </summary>
        public void SetAttributeBaseValue(Attribute type, int value)
        {
            if (_Character.BaseBattleAttributes.ContainsKey(type))
                _Character.BaseBattleAttributes[type] = value;
        }
    }
}
