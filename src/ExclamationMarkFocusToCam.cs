/*
 * Keeps this object turned along the line from a camera in the current room to itself; the camera
 * is chosen each time the object is enabled.
 */
using UnityEngine;

public class ExclamationMarkFocusToCam : MonoBehaviour {

	Camera currCamera;

	void OnEnable()
	{
		// Uses the room's first camera when no active camera tagged MainCamera is found. The loop
		// skips destroyed or missing entries.
		currCamera = AreaController.Instance.CurrRoom.cameras[0];
		foreach (var item in AreaController.Instance.CurrRoom.cameras) 
		{
			if(item)
			{
				if(item.tag.Equals("MainCamera") && item.gameObject.activeInHierarchy)
				{
					currCamera = item;
					break;
				}
			}
		}
	}

	/// <summary>
	/// The camera is picked only in OnEnable, so a room change takes effect only after the object
	/// is re-enabled.
	/// </summary>
	void Update () 
	{
		if(currCamera)
			transform.rotation = Quaternion.LookRotation(transform.position - currCamera.transform.position);
	}
}
