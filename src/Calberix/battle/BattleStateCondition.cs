/*
 * Conditions a battle state can carry; None is 0 and so the default.
 */
namespace Calberix.battle
{
    public enum BattleStateCondition
    {
        None,
        ItemBuff,ItemDebuff,SkillOffensive,SkillDefensive,SkillCombination,GuardHit,GuardEnd,EnemySkillFirst,EnemySkillSecond
    }
}
