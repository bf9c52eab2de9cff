/*
 * Turns the object every frame against the camera's forward, keeping the camera's up; m_Camera
 * must be assigned.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
	public Camera m_Camera;

	private void Update()
	{
		base.transform.LookAt(base.transform.position + m_Camera.transform.rotation * Vector3.back, m_Camera.transform.rotation * Vector3.up);
	}
}
