/*
 * Plays this object's Animator states when the BattleParticleTrigger on this object or a parent
 * announces an attack: "FX_Finn_Anim_Single" for normal attacks and "FX_Finn_Anim_Combo" for
 * combos.
 */
using UnityEngine;

public class BattleParticleListener : MonoBehaviour
{
    private Animator _Animator;
    private BattleParticleTrigger _ParticleTrigger;

	// Use this for initialization
    void Start()
    {
        _Animator = GetComponent<Animator>();
        _ParticleTrigger = GetComponentInParent<BattleParticleTrigger>();

        if (_ParticleTrigger == null)
        {
            Debug.LogError("Particle Trigger Missing");
            // Without a trigger, no handlers are attached, and the null check in OnDestroy skips
            // removal.
            return;
        }

        _ParticleTrigger.OnStartNormalAttack += PlayNormalParticle;
        _ParticleTrigger.OnStartComboAttack += PlayComboParticle;
    }

    void OnDestroy()
    {
        if (_ParticleTrigger != null)
        {
            // Unsubscribing stops the trigger from calling into this destroyed component.
            _ParticleTrigger.OnStartNormalAttack -= PlayNormalParticle;
            _ParticleTrigger.OnStartComboAttack -= PlayComboParticle;
        }
    }

    void PlayNormalParticle()
    {
        _Animator.CrossFade("FX_Finn_Anim_Single", 0f);
    }

    void PlayComboParticle()
    {
        _Animator.CrossFade("FX_Finn_Anim_Combo", 0f);
    }
}
