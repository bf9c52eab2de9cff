using UnityEngine;
/// <summary>
/// Update also runs in the editor, so aiming previews outside Play mode.
/// </summary>
[ExecuteInEditMode]
public class BattleCameraEditorUpdate : MonoBehaviour {
  
	/// <summary>
	/// Target this object turns to face every frame.
	/// </summary>
	public Transform look;
 
	void Update () {
		transform.LookAt (look);
	}
}
