/*
 * Receives event calls by name. Only the clash, heavy and light handlers act, switching on the
 * clash or hit particle object when one is assigned; the other handlers do nothing.
 */
using UnityEngine;

public class RiotErrorHandler : MonoBehaviour
{
	public GameObject HitParticle;

	public GameObject ClashParticle;

	public void OnStartAttackEvent()
	{
	}

	public void PlayBattleSFX(string sfxString)
	{
	}

	public void DoneAttackEvent()
	{
	}

	public void OnLastAttackEvent(string particleName)
	{
	}

	public void OnGuardEvent()
	{
	}

	public void OnClashEvent()
	{
		if (ClashParticle)
		{
			ClashParticle.SetActive(true);
		}
	}

	public void OnHeavyAttackEvent()
	{
		if (HitParticle)
		{
			HitParticle.SetActive(true);
		}
	}

	public void OnLightAttackEvent()
	{
		if (HitParticle)
		{
			HitParticle.SetActive(true);
		}
	}
}
