/*
 * Runs a one-shot trap that reacts to the first character entering it. Depending on Type, it
 * damages the character, or it adds a status effect through the manager and removes AP, stuns or
 * slows. It then swaps its idle visual (Stay) for its triggered visual (Trigger) and removes
 * itself two seconds later. Caller must be set before a non-damage trap fires or before removal,
 * since both use the manager.
 */
using UnityEngine;

public class BEU_Trap : MonoBehaviour {
    
    
    private BEU_Manager _Caller;
    public enum TrapType
    {
        DMG, APRemove, Stun, Slow
    }

    public GameObject Trigger;
    public GameObject Stay;
    bool Triggered;
    float TimeTrigger;
    public TrapType Type;

    public float Value;

    public BEU_Manager Caller
    {
        set
        {
            _Caller = value;
        }
    }
    void Start()
    {
        StartObject();
    }

    /// <summary>
    /// Resets the trap to its armed state: idle visual shown, triggered visual hidden and timer
    /// cleared. Start calls it, and since it is public it can be called again to re-arm the trap.
    /// </summary>
    public void StartObject () {
        Stay.active = true;
        Trigger.active = false;
        Triggered = false;
        TimeTrigger = 0f;
    }
	
	// Update is called once per frame
	void Update () {
        // The two-second countdown only begins once the trap has fired.
        if (Triggered)
        {
            TimeTrigger += Time.deltaTime;
            if(TimeTrigger>2.0f)
            {
                RemoveTrap();
            }
        }
	}


    private void OnTriggerEnter(Collider other)
    {
        // Triggered blocks any second activation while the trap waits to be removed.
        if (!Triggered)
        {
            BEU_Character _char = other.gameObject.GetComponent<BEU_Character>();

            if (!_char)
            {
                // When the collider belongs to a child object, the character is looked up on the
                // direct parent. A collider without a parent would have a null transform.parent
                // here.
                _char = other.transform.parent.GetComponent<BEU_Character>();
            }
            if (_char)
            {
                if(Type == TrapType.DMG)
                {
                    WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.BEU_TrapDamage, gameObject);
                    // Value is truncated when cast to int, so 12.7 deals 12 damage.
                    _char.Damage((int)Value, true);
                } else if (Type == TrapType.APRemove)
                {
                    WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.BEU_TrapDarkMagic, gameObject);
                    
                    // The status-effect index (0, 1 or 2) is passed to the manager together with
                    // Value for each trap kind.
                    _Caller.CreateStatusEffect(other.transform, 0, Value);
                    _char.APRemoval(Value);
                }
                else if (Type == TrapType.Stun)
                {
                    WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.BEU_TrapSlow, gameObject);
                    _Caller.CreateStatusEffect(other.transform, 1, Value);
                    _char.Stun(Value);
                }
                else if (Type == TrapType.Slow)
                {
                    WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.BEU_TrapStun, gameObject);
                    _Caller.CreateStatusEffect(other.transform, 2, Value);
                    _char.Slow(Value);
                }
                Stay.active = false;
                Trigger.active = true;
                Triggered = true;
            }
        }

    }
 
    /// <summary>
    /// Removes the trap from the manager's _TrapOnField list before returning the object to the
    /// pool, so the manager no longer tracks it.
    /// </summary>
    public void RemoveTrap()
    {
        _Caller._TrapOnField.Remove(this);
        BattlePoolingSystem.DestroyAPS(gameObject, true);
    }


}
