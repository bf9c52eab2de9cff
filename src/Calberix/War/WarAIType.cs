using UnityEngine;

namespace Calberix.War
{
    /// <summary>
    /// AggresiveFrontliner is 0, the default for an unset AIType field.
    /// </summary>
    public enum WarAIType
    {
        AggresiveFrontliner,Archers,DefensiveFrontliner,DefensiveArchers,DefensiveBoss,Special,AssaulterFrontliner,SniperArcher,BaseDefender,AssaulterArchers,TerritorialFrontliner,Passive,Evacuating,OffensiveArcher,FirbolgFrontliner,FirbolgWarlock,
        // A skirmish unit's base kind; SkirmishSetter turns it into a frontliner variant by aggressiveness.
        Frontliner
    }
}
