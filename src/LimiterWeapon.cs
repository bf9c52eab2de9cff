using UnityEngine;

/// <summary>
/// A weapon that keeps how its limiter performed; a loaded game hands the value back
/// (PartyManager.DeserializeFromSave).
/// </summary>
public class LimiterWeapon : Weapon
{
    public Vector3 Perform;

    public LimiterWeapon(DamageType weaponType) : base(weaponType)
    {
    }

    public void SetPerform(Vector3 perform)
    {
        Perform = perform;
    }
}
