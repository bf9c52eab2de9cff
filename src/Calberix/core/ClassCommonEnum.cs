[System.Serializable]
public enum TypeDamage
{
    Physical,Magic
}

namespace Calberix.core
{
    /// <summary>
    /// Order matches Calberix.battle.AttackType, so integer casts keep names aligned.
    /// </summary>
    public enum CharacterAttackType
    {
        Melee,Range,Caster
    }
}
