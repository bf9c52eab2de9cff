using UnityEngine;

/// <summary>
/// Component with empty Start and Update, so attaching it does nothing.
/// </summary>
public class Clip : MonoBehaviour {
    
	// Use this for initialization
	void Start () {		
	}

	void Update () {
	}
}
