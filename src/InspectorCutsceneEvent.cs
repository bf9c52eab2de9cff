/*
 * Base component whose virtual FireEvent does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class InspectorCutsceneEvent : MonoBehaviour 
{
	public virtual void FireEvent()
	{
	}
}
