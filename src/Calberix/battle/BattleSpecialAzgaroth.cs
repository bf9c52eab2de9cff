/*
 * Declares a Battle subclass with no members of its own, so it behaves exactly as Battle.
 */
using RAIN.Action;
using RAIN.BehaviorTrees;
using RAIN.Core;
using RAIN.Minds;
using UnityEngine;

namespace Calberix.battle
{
    public class BattleSpecialAzgaroth : Battle
    {
    }
}
