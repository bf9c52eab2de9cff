/*
 * Deals Damage to any character whose collider enters this trigger while damage is switched on.
 * Outside code sets Damager, Damage, DamageType and ReadyToDamage, and can switch the collider on
 * or off.
 */
using UnityEngine;

[RequireComponent (typeof (Collider))]
public class ColliderDamager : MonoBehaviour {

    [HideInInspector]
    public BEU_Character Damager;
    [HideInInspector]
    public int Damage;
    [HideInInspector]
    public bool DamageType;

    BoxCollider _TheCollider;

    [SerializeField]
    private bool _readyToDamage;

    public bool ReadyToDamage
    {
        set
        {
            _readyToDamage = value;
        }
    }

    // Use this for initialization
    void Start () {
        _TheCollider = GetComponent<BoxCollider>();
        _readyToDamage = false;
    }
	
	public  void OnTriggerEnter (Collider other) {
        if (_readyToDamage)
        {
            // GetComponentInParent finds the character on the hit object or on any of its
            // ancestors.
            BEU_Character dmgChara = other.GetComponentInParent<BEU_Character>();

            // Hits on the owner (Damager) are skipped.
            if (dmgChara && dmgChara != Damager)
            {
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.BEU_SwordAttack);

                dmgChara.Damage(Damage, DamageType);
            }
        }
	}
    
    /// <summary>
    /// _TheCollider is looked up as a BoxCollider in Start, so this needs a BoxCollider on the
    /// object and must run after Start.
    /// </summary>
    public void SetColliderActive(bool value)
    {
        _TheCollider.enabled = value;
    }
}
