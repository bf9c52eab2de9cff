namespace Calberix.War
{
    /// <summary>
    /// Flags of a unit's skill that other units' arcanas check: a knockback arcana does not move a
    /// unit whose skill IsKnockback.
    /// </summary>
    [System.Serializable]
    public class WarCharacterSkill
    {
        public bool IsKnockback;
    }
}
