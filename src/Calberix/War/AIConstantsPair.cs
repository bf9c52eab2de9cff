/*
 * Serializable pair that maps a WarAIType to an AIConstants component; the constructor makes
 * AggresiveFrontliner the default type.
 */
using Calberix.core;
namespace Calberix.War
{
    using UnityEngine;

    [System.Serializable]
    public class AIConstantsPair
    {
        public WarAIType AIType;
        public AIConstants Constants;

        public AIConstantsPair()
        {
            AIType = WarAIType.AggresiveFrontliner;
        }
    }
}
