/*
 * Fades a child particle system out by animating the alpha of its color-over-lifetime gradient.
 * OnEnable resets the gradient to opaque white. Stop tweens alpha from 1 to 0 over StopTime
 * seconds and rebuilds the gradient on each tween update. OnDisable ends a running fade.
 */
using UnityEngine;
using DG.Tweening;

public class ParticleFader : MonoBehaviour
{
	private ParticleSystem Particle;
	private Tween t;
	public float StopTime = 1.0f;
	
	void Awake()
	{
		Particle = CalberixUtility.GetComponentInChildren<ParticleSystem>(gameObject);
	}

	void OnEnable()
	{
		// The module is a handle to the live system, so assigning color through this local copy
		// changes the particles.
		ParticleSystem.ColorOverLifetimeModule colOverLife =  Particle.colorOverLifetime;
		Gradient gradient = new Gradient();
		gradient.SetKeys(new GradientColorKey[] { new GradientColorKey(Color.white, 0.0f), new GradientColorKey(Color.white, 1.0f) }, new GradientAlphaKey[] { new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(1.0f, 1.0f) });
		colOverLife.color = new ParticleSystem.MinMaxGradient(gradient);
	}

	void OnDisable()
	{
		if (t != null)
		{
			// Passing true completes the tween before killing it, so it no longer updates while
			// disabled; the next OnEnable restores full opacity.
			t.Kill(true);
		}
	}

	public void Stop()
	{
		float alpha = 1;
		t = DOTween.To(()=> alpha, x=> alpha = x, 0, StopTime).OnUpdate(()=>
			{
				ParticleSystem.ColorOverLifetimeModule colOverLife =  Particle.colorOverLifetime;
				Gradient gradient = new Gradient();
				gradient.SetKeys(new GradientColorKey[] { new GradientColorKey(Color.white, 0.0f), new GradientColorKey(Color.white, 1.0f) }, new GradientAlphaKey[] { new GradientAlphaKey(alpha , 0.0f), new GradientAlphaKey(alpha, 1.0f) });
				colOverLife.color = new ParticleSystem.MinMaxGradient(gradient);
			});
	}

	private void ChangeValue()
	{
		
	}
}
