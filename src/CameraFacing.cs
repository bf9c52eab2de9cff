/*
 * Turns this object each frame to match a reference camera's orientation, and can also track a
 * target's horizontal position. OnEnable subscribes to camera-change events and takes the main
 * camera. OnDisable unsubscribes and clears the reference, so Update does nothing while no camera
 * is set.
 */
using UnityEngine;

public class CameraFacing : MonoBehaviour
{
	public Camera referenceCamera;

	public Transform followTarget;

	public bool reverseFace;

	public Axis axis;

	public enum Axis
	{
		up,
		down,
		left,
		right,
		forward,
		back
	}

	/// <summary>
	/// Any value without its own case, including up, returns Vector3.up.
	/// </summary>
	public Vector3 GetAxis(Axis refAxis)
	{
		switch (refAxis)
		{
		case Axis.down:
			return Vector3.down;
		case Axis.forward:
			return Vector3.forward;
		case Axis.back:
			return Vector3.back;
		case Axis.left:
			return Vector3.left;
		case Axis.right:
			return Vector3.right;
		default:
			return Vector3.up;
		}
	}

	private void OnEnable()
	{
		EventManager.Instance.AddListener<Calberix.battle.ChangeBattleCameraEvent>(UpdateCameraReference);
		referenceCamera = GlobalGameStatus.Instance.MainCamera;
	}

	private void UpdateCameraReference(Calberix.battle.ChangeBattleCameraEvent e)
	{
		referenceCamera = e.NewCamera;
	}

	private void OnDisable()
	{
		EventManager.Instance.RemoveListener<Calberix.battle.ChangeBattleCameraEvent>(UpdateCameraReference);
		referenceCamera = null;
	}

	private void Update()
	{
		if (!(referenceCamera == null))
		{
			if ((bool)followTarget)
			{
				// Copies the target's x and z but keeps this object's own height.
				base.transform.position = new Vector3(followTarget.position.x, base.transform.position.y, followTarget.position.z);
			}
			// The look point is one unit along the camera's back direction, so the object's
			// forward ends up opposite the camera's forward; reverseFace makes it match the
			// camera's forward instead.
			Vector3 vector = base.transform.position + referenceCamera.transform.rotation * (reverseFace ? Vector3.forward : Vector3.back);
			// The up hint is the chosen axis rotated by the camera, so for example Axis.down turns
			// the object upside down relative to the camera.
			Vector3 upwards = referenceCamera.transform.rotation * GetAxis(axis);
			base.transform.LookAt(vector, upwards);
		}
	}
}
