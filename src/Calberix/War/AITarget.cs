/*
 * Unity component that holds four serialized lists of ObjectiveAndProximities, split by ally or
 * enemy and by character or grid, along with a list of special orders.
 */
using Calberix.core;
using System.Collections.Generic;
using UnityEngine;

namespace Calberix.War
{
    public class AITarget : MonoBehaviour
    {
        //ai targets (composed from Modified AIRules)
        public List<ObjectiveAndProximities> _AllyCharactersToProtect;
        public List<ObjectiveAndProximities> _EnemyCharactersToProtect;
        public List<ObjectiveAndProximities> _AllyGridsToProtect;
        public List<ObjectiveAndProximities> _EnemyGridsToProtect;

        public List<AISpecialOrder> SpecialOrders;
    }
}
