/*
 * Pools particle systems in four sets: slash, pierce, impact and clash. A request takes the first
 * system in its set whose object is inactive and no longer alive, activates it and moves it to the
 * given position. It returns false when no system in the set qualifies.
 */
using UnityEngine;

public class FencingParticleHandler : MonoBehaviour 
{
	public ParticleSystem[] SlashParticles;
	public ParticleSystem[] PierceParticles;
	public ParticleSystem[] ImpactParticles;
	public ParticleSystem[] ClashParticles;

	private ParticleSystem GetAvailableParticle(ParticleSystem[] particles)
	{
		ParticleSystem result = null;

		for (int i = 0; i < particles.Length; i++) {
			// Both conditions are required, so an inactive system that still has live particles is
			// not reused.
			if (particles [i].gameObject.activeInHierarchy == false && particles [i].IsAlive () == false) {
				result = particles [i];
				break;
			}
		}

		return result;
	}

	public bool RequestSlashParticle(Vector3 position)
	{
		return RequestParticle (SlashParticles, position);
	}

	public bool RequestPierceParticle(Vector3 position)
	{
		return RequestParticle (PierceParticles, position);
	}

	public bool RequestImpactParticle(Vector3 position)
	{
		return RequestParticle (ImpactParticles, position);
	}

	public bool RequestClashParticle(Vector3 position)
	{
		return RequestParticle (ClashParticles, position);
	}

	private bool RequestParticle(ParticleSystem[] particles, Vector3 position)
	{
		ParticleSystem available = GetAvailableParticle (particles);

		if (available != null) {
			available.gameObject.SetActive (true);
			available.transform.position = position;
			return true;
		}

		return false;
	}
}
