/*
 * Once, at Start, adds a CameraQualitySetter to every camera under this object, inactive ones
 * included. Cameras tagged SecondaryCamera or UI Camera are skipped, as are cameras that already
 * have one.
 */
using UnityEngine;

public class GraphicQualitySetter : MonoBehaviour {

	void Start () {
		Camera[] cameras = gameObject.GetComponentsInChildren<Camera>(true);
		for (int i = 0; i < cameras.Length; i++) {
			CameraQualitySetter setter = cameras[i].gameObject.GetComponent<CameraQualitySetter>();
			if (setter == null && cameras[i].gameObject.tag != "SecondaryCamera" && cameras[i].gameObject.tag != "UI Camera")
				cameras[i].gameObject.AddComponent<CameraQualitySetter>();
		}
	}
}
