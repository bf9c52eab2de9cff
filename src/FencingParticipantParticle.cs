/*
 * Forwards clash, slash, pierce and impact events to the particle handler. Clashes spawn at the
 * clash helper's position and the three attack kinds at the attack helper's. Each call does
 * nothing when the handler or the needed helper is unassigned, and the handler's success result is
 * ignored.
 */
using UnityEngine;

public class FencingParticipantParticle : MonoBehaviour 
{
	public FencingParticleHandler ParticleHandler;
	public Transform AttackHelper;
	public Transform ClashHelper;
	public Transform HitHelper;

	public void OnClashEvent()
	{
		if (ParticleHandler && ClashHelper) {
			ParticleHandler.RequestClashParticle (ClashHelper.position);
		}
	}

	public void OnSlashAttackEvent()
	{
		if (ParticleHandler && AttackHelper) {
			ParticleHandler.RequestSlashParticle (AttackHelper.position);
		}
	}

	public void OnPierceAttackEvent()
	{
		if (ParticleHandler && AttackHelper) {
			ParticleHandler.RequestPierceParticle (AttackHelper.position);
		}
	}

	public void OnImpactAttackEvent()
	{
		if (ParticleHandler && AttackHelper) {
			ParticleHandler.RequestImpactParticle (AttackHelper.position);
		}
	}
}
