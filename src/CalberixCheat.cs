/*
 * Exposes cheat flags through a static Instance that is set to whichever CalberixCheat component
 * ran Awake most recently.
 */
using UnityEngine;

public class CalberixCheat : MonoBehaviour {

    public static CalberixCheat Instance;
    public bool AlwaysPerfect;
    public bool AlwaysInterrupt;
    public bool Log;


	void Awake () 
    {
        Instance = this;
	}
	

}
