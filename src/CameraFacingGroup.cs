/*
 * Holds a camera reference only, with no behaviour of its own.
 */
using UnityEngine;

public class CameraFacingGroup : MonoBehaviour
{
	public Camera cameraRef;
}
