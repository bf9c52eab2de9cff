/*
 * Relays event calls from a fencing fighter to its status and particle components and plays
 * matching sound effects through the Wwise manager. On enable it looks for each component on this
 * object, then on its parents, then on its children including inactive ones, and it switches the
 * weapon trail off. Relay methods skip the component call when no reference was found. The slash,
 * pierce and jump sounds play regardless of that.
 */
using UnityEngine;

public class FencingAnimEventConnector : MonoBehaviour
{
    public XftWeapon.XWeaponTrail WeaponTrail;

    FencingParticipantStatus _FencingStatus;
    FencingParticipantParticle _Particle;

    // Use this for initialization
    void Awake()
    {
        // init weapon trail 
        if (this.WeaponTrail)
            this.WeaponTrail.Init();
    }

    /// <summary>
    /// The lookups run on every enable but keep any reference already found, and the trail starts
    /// hidden until EnableWeaponTrail is called.
    /// </summary>
    void OnEnable()
    {
        // get reference participant fencing status
        GetFencingStatus();

        // get participant fencing particle when attack
        GetFencingParticle();

        // Disable weapon trail
        DisableWeaponTrail();
    }

    void GetFencingStatus()
    {
        // The first match wins: this object, then ancestors, then descendants including inactive
        // ones.
        if (_FencingStatus == null)
        {
            _FencingStatus = this.GetComponent<FencingParticipantStatus>();
        }

        if (_FencingStatus == null)
        {
            _FencingStatus = this.GetComponentInParent<FencingParticipantStatus>();
        }

        if (_FencingStatus == null)
        {
            _FencingStatus = this.GetComponentInChildren<FencingParticipantStatus>(true);
        }
    }

    /// <summary>
    /// Uses the same three-step search as GetFencingStatus, applied to the particle component.
    /// </summary>
    void GetFencingParticle()
    {
        if (_Particle == null)
        {
            _Particle = this.GetComponent<FencingParticipantParticle>();
        }

        if (_Particle == null)
        {
            _Particle = this.GetComponentInParent<FencingParticipantParticle>();
        }

        if (_Particle == null)
        {
            _Particle = this.GetComponentInChildren<FencingParticipantParticle>(true);
        }
    }

    public void StartAnimationState()
    {
        if (_FencingStatus != null)
        {
            _FencingStatus.StartAnimationState();
        }
    }

    public void FinishAnimationState()
    {
        if (_FencingStatus != null)
        {
            _FencingStatus.FinishAnimationState();
        }
    }

    public void SendHitEvent()
    {
        if (_FencingStatus != null)
        {
            _FencingStatus.SendHitEvent();
        }
    }

    public void OnClashEvent()
    {
        if (_Particle != null)
        {
            _Particle.OnClashEvent();
        }
    }

    public void OnSlashEvent()
    {
        if (_Particle != null)
        {
            _Particle.OnSlashAttackEvent();
        }
        // The slash sound plays even when no particle component was found.
        WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.Fencing_Slash);
    }

    public void OnPierceEvent()
    {
        if (_Particle != null)
        {
            _Particle.OnPierceAttackEvent();
        }
        WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.Fencing_Pierce);

    }

    public void OnImpactEvent()
    {
        if (_Particle != null)
        {
            _Particle.OnImpactAttackEvent();
        }
    }

    /// <summary>
    /// Plays a sound only and involves no status or particle component.
    /// </summary>
    public void OnJumpEvent()
    {
        WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.Fencing_Jump);
    }

    public void EnableWeaponTrail()
    {
        if (this.WeaponTrail != null)
        {
            this.WeaponTrail.Activate();
        }
    }

    public void DisableWeaponTrail()
    {
        if (this.WeaponTrail != null)
        {
            this.WeaponTrail.Deactivate();
        }

    }

    /// <summary>
    /// Passes readiness to the status component, which DuelController-style loops poll before the
    /// next turn.
    /// </summary>
    public void ReadyNextTurn()
    {
        if (_FencingStatus != null)
        {
            _FencingStatus.ReadyNextTurn();
        }
    }
}
