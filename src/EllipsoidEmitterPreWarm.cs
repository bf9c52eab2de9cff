/*
 * Optionally advances the ellipsoid emitter at Start so particles already fill the area. With the
 * defaults it steps 100 times by 0.1 seconds, simulating ten seconds.
 */
using UnityEngine;

public class EllipsoidEmitterPreWarm : MonoBehaviour
{
	private EllipsoidParticleEmitter _Emitter;
	public bool PreWarm = true;
	public float AdvanceSimulateTime = 0.1f;
	public int AdvanceTimes = 100;

	void Awake ()
	{
		_Emitter = GetComponent<EllipsoidParticleEmitter>();
	}

	void Start ()
	{
		if (PreWarm)
		{
			for (int i = 0; i < AdvanceTimes; i++)
			{
				_Emitter.Simulate(AdvanceSimulateTime);
			}
		}
	}
}
