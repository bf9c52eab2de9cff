/*
 * Tracks the one InteractionTrigger that is current. Adding a new trigger first makes the old one
 * drop its listener, and disabling this component does the same.
 */
using UnityEngine;

public class InteractionListener : MonoBehaviour {
	InteractionTrigger _CurrentTrigger;

	void OnDisable()
	{
		if(_CurrentTrigger != null)
		{
			_CurrentTrigger.RemoveListener();
		}
	}
	public void AddEvent(InteractionTrigger e)
	{
		if(_CurrentTrigger != null)
		{
			_CurrentTrigger.RemoveListener();
		}
		_CurrentTrigger = e;
	}
	public void RemoveEvent(InteractionTrigger e)
	{
		// Clears only when the caller is the current trigger, so an older trigger leaving doesn't
		// wipe a newer one.
		if(e == _CurrentTrigger)
			_CurrentTrigger = null;
	}
}
