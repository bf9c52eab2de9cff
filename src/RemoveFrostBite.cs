/*
 * On enable, waits one frame, then resets, stops and destroys any FrostBite found on this object
 * or a parent.
 */
using UnityEngine;
using System.Collections;

public class RemoveFrostBite : MonoBehaviour
{

	private void OnEnable()
	{
		StartCoroutine(Remove());
	}

	IEnumerator Remove()
	{
		yield return null;
		FrostBite frostBite = GetComponentInParent<FrostBite>();
		if (frostBite != null)
		{
			EventManager.Instance.TriggerEvent(new FrostBiteResetEvent(0));
			frostBite.Stop();
			Destroy(frostBite);
		}
	}
}
