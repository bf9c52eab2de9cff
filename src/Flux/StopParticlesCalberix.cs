/*
 * Timeline event that stops the particle systems on its owner, or on the owner and all its
 * children when IncludeChild is set.
 */
using UnityEngine;
using Flux;


namespace Flux
{
	[FEvent("Particles/Stop Particle(Calberix)")]
	public class StopParticlesCalberix: FEvent
	{
		private ParticleSystem[] _Particle;
		public bool IncludeChild;

		
		protected override void OnTrigger(float timeSinceTrigger)
		{
            for(int i = 0; i < _Particle.Length; i++)
            {
                // Without IncludeChild the single slot holds whatever GetComponent found, which
                // may be null, so nulls are skipped.
                if(_Particle[ i ] != null)
                {
                    _Particle[ i ].Stop();
                }
            }			
		}

		protected override void OnInit()
		{
			if(!IncludeChild)
			{
				_Particle = new ParticleSystem[1];
				_Particle[0] = Owner.GetComponent<ParticleSystem>();	
			}
			else
			{
				_Particle = Owner.GetComponentsInChildren<ParticleSystem>();
			}
		}
    }
}
