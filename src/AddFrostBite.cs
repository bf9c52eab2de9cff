/*
 * Attaches a FrostBite component to the parent one frame after being enabled, unless a FrostBite
 * already exists at or above this object, and hands it this object's Effects and Delay. Restart
 * reuses an existing FrostBite the same way.
 */
using UnityEngine;
using System.Collections;

public class AddFrostBite : MonoBehaviour {

	[SerializeField] float Delay;
	[SerializeField] FrostBite.FrostEffect[] Effects;
	
	FrostBite frostBite;

	void OnEnable()
	{
		StartCoroutine(Add());
	}

	public IEnumerator Restart()
	{
		yield return null;
		FrostBite frostBite = GetComponentInParent<FrostBite>();
		if(transform.parent != null && frostBite != null)
		{
			frostBite.Effects = Effects;
			frostBite.StartFrostBite(Delay);
		}
	}

	public IEnumerator Add()
	{
		yield return null;
		// GetComponentInParent also checks this object, so a FrostBite anywhere from here upward
		// blocks adding a second one.
		if(transform.parent != null && GetComponentInParent<FrostBite>() == null)
		{
			frostBite = transform.parent.gameObject.AddComponent<FrostBite>();
			frostBite.Effects = Effects;
			frostBite.StartFrostBite(Delay);
		}
	}
}
