/*
 * Turns whichever MonoBehaviour is assigned to theScript on or off through its enabled flag.
 */
using UnityEngine;

public class EnableDisableCamNoise : MonoBehaviour 
{
    public MonoBehaviour theScript;
	
	public void Enable()
    {
        theScript.enabled = true;
    }

    public void Disable()
    {
        theScript.enabled = false;
    }
}
