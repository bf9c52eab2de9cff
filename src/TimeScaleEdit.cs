/*
 * Each frame, writes the public time field into Unity's global Time.timeScale, reapplying it over
 * any other change.
 */
using UnityEngine;

public class TimeScaleEdit : MonoBehaviour {

    public float time = 1;

	void Start () {
	}
	
	void Update () {
        Time.timeScale = time;
	}
}
