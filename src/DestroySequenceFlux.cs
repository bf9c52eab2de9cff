/*
 * Destroys the GameObject this component is attached to when FireEvent is called.
 */
using UnityEngine;

public class DestroySequenceFlux : MonoBehaviour 
{
	public DestroySequenceFlux()
	{
	}

	public void FireEvent()
    {
        Destroy(gameObject);
    }
}
