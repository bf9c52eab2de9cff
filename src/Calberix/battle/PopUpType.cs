namespace Calberix.battle
{
    /// <summary>
    /// The kind of a battler's pop-up text, given to Battler.PopUp as its int: the value is the
    /// pop-up's colour slot (BattleTextPopUpPro.BattleTextType), so damage shows in the normal
    /// colour, a guard's buff in the buff colour and a message such as "Miss" like an
    /// interruption.
    /// </summary>
    public enum PopUpType
    {
        Damage = 2,
        Guard = 4,
        Message = 6
    }
}
