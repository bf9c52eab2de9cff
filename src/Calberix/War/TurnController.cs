/*
 * An AI order type, and a serializable record that ties that order to a faction and a target ID.
 */
namespace Calberix.War
{
    public enum OrderType
    {
        FocusAttack,
        DontAttack
    }

    [System.Serializable]
    public struct AISpecialOrder
    {
        public WarFaction FactionWithOrder;
        public OrderType Order;
        public string TargetID;
    }
}
