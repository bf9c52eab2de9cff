/*
 * Makes a pickup that keeps turning toward the camera and, when a BEU_Player touches it, applies
 * one effect picked by Type using Value, then plays a sound and removes itself. Caller must be set
 * before the first LateUpdate, because both the camera lookup and the removal go through it.
 */
using UnityEngine;

public class BEU_PowerUp : MonoBehaviour {

    private BEU_Manager _Caller;

    public BEU_Manager Caller
    {
        set
        {
            _Caller = value;
        }
    }
    public enum ItemType
    {
        HP, AP, UAP, Timer, Score
    }

    public ItemType Type;
    public int Value;
    public float Chance;
    // Update is called once per frame
    void LateUpdate()
    {
        // Copying the camera's forward in LateUpdate, after the camera has moved this frame, keeps
        // the pickup facing the view as the rig turns.
        transform.forward = _Caller.BEU_Cam.theCam.transform.forward;
    }

    void OnTriggerEnter(Collider other)
    {
        BEU_Player _Player = other.gameObject.GetComponent<BEU_Player>();
        // Colliders without a BEU_Player are ignored, so other characters cannot collect the item.
        if (_Player)
        {
            
            if(Type == ItemType.HP)
            {
                _Player.AddHealth(Value);
            } else if (Type == ItemType.AP)
            {
                _Player.AddAP(Value);
            } else if (Type == ItemType.UAP)
            {
                _Player.InfiniteAP(Value);
            } else if (Type == ItemType.Timer)
            {
                // Timer and Score go to the manager rather than to the player who touched the
                // item.
                _Caller.IncreaseTimer(Value);
            } else if (Type == ItemType.Score)
            {
                _Caller.AddScore(Value);
            }

            WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.BEU_ItemPowerUp);
            RemovePowerUp();
        }
    }

    /// <summary>
    /// Takes the item out of the manager's tracking before handing the object back to
    /// BattlePoolingSystem.
    /// </summary>
    public void RemovePowerUp()
    {
        _Caller.RemovePowerUp(this);
        BattlePoolingSystem.DestroyAPS(gameObject, true);
    }
}
