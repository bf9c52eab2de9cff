/*
 * Follows a target and turns the rig around the vertical axis from the "LookHorizontal" input,
 * with momentum. Held input builds up a turn speed up to maxRotateSpeed, and releasing the input
 * stops the turn at once. Each frame, the resulting forward direction is handed to the target's
 * BEU_Player as CamLookForward, which requires the target to carry that component.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

    public Transform target;
    public float CamSensitivity;

    public Camera theCam;

    private BEU_Player thePlayer;

    private float RotateCamDir;
    private float RotateSpeed;
    public float maxRotateSpeed = 10f;

	// Use this for initialization
	void Start () {
        RotateSpeed = 0f;
        theCam = GetComponentInChildren<Camera>();
    }

    void OnEnable()
    {
        // Re-enabling the rig resets it to face world forward.
        transform.rotation = Quaternion.Euler(0f, 0f, 0f);
    }
	// Update is called once per frame
	void Update () {
        if (target)
        {
            RotateCamDir = Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetAxis("LookHorizontal");

            // Zero input clears the speed right away, so the turn stops without coasting.
            if (RotateCamDir == 0)
            {
                RotateSpeed = 0;
            }
            // The speed adds up over frames. For example, with sensitivity 20 and full input at
            // 0.02 s per frame, it grows by 0.4 each frame and reaches the default cap of 10 after
            // 25 frames.
            RotateSpeed += (RotateCamDir * CamSensitivity * Time.deltaTime);
            // Speed is capped in both directions.
            if (RotateSpeed > maxRotateSpeed)
            {
                RotateSpeed = maxRotateSpeed;
            }
            else if (RotateSpeed < -maxRotateSpeed)
            {
                RotateSpeed = -maxRotateSpeed;
            }
            if (!thePlayer)
            {
                thePlayer = target.GetComponent<BEU_Player>();
            }
            Vector3 euler = transform.rotation.eulerAngles;
            // RotateSpeed is applied as degrees per second around the y axis.
            euler.y += RotateSpeed * Time.deltaTime;
            transform.rotation = Quaternion.Euler(euler);
            thePlayer.CamLookForward = transform.forward;

            // Position is copied after rotating, so the rig pivots on the target's current spot.
            transform.position = target.position;
            
        }
    }
}
