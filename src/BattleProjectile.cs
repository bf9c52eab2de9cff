/*
 * Moves a projectile toward a target after setTarget, stepping each frame by speed times
 * smoothDeltaTime. Within 0.5 units it stops moving and raises onDone.
 */
using UnityEngine;

public class BattleProjectile : MonoBehaviour
{
	public delegate void OnDone(BattleProjectile bp);

	public event OnDone onDone;

	public Transform target;

	public float speed;

	private bool shoot;

	private Transform trans;
	// Use this for initialization
	private void Awake()
	{
		trans = transform;
	}

	public void setTarget(Transform t)
	{
		target = t;
		shoot = true;
	}

	// Update is called once per frame
	void Update ()
	{
		if ( shoot )
		{
            shooting ();
		}
	}

	private void shooting ()
	{
		float dist = Vector3.Distance (trans.position, target.position);

		if ( dist <= 0.5f )
		{
			shoot = false;
			// The component is disabled only when there is a subscriber; in both cases shoot is
			// already false, so movement has stopped.
			if ( onDone != null )
			{
				onDone(this);
				enabled = false;
			}
		}
		else
		{
			trans.position = Vector3.MoveTowards(trans.position, target.position, Time.smoothDeltaTime*speed);
		}
	}
}
