/*
 * Moves the player through one of its sub-area's connections and sets the sub-area's camera fields
 * of view. MovePlayer finds the connection for an origin portal, can send city-map and world-map
 * unlock events, sets the controller state, and then either moves within the current area or
 * changes area. SetCameraVerticalFOV turns the sub-area's horizontal FOV settings into vertical
 * ones for the current screen, using ConvertToVerticalFOV.
 */
using System;
using UnityEngine;

public class SubAreaController : MonoBehaviour
{
    public SubArea subArea;

    public Camera[] cameras;

    protected virtual void Awake()
    {
        // Passing true includes cameras on inactive child objects.
        cameras = this.GetComponentsInChildren<Camera>(true);
    }

    /// <summary>
    /// Example: with origin "A" and empty destination and portalTo, the connection for "A" supplies
    /// both; a non-empty argument replaces the connection's value. An unknown origin does nothing.
    /// </summary>
    public void MovePlayer(string origin, GameObject player, bool unlockByTrigger = false, string destination = "", string portalTo = "")
    {
        SubArea.Connection connection = subArea.GetConnectionFrom(origin);        
        if (connection != null)
        {
            string des = destination.Equals(string.Empty) ? connection.destination : destination;
            string portal = portalTo.Equals(string.Empty) ? connection.portalTo : portalTo;

            string[] unlockPoints = connection.unlockPoint;
            string[] unlockWorldMapPoints = connection.unlockWorldMapPoint;
            WwiseManager.WorldFX sfx = connection.SFX;
            // Unlock events are skipped when unlockByTrigger is true.
            if (!unlockByTrigger && unlockPoints.Length > 0)
            {
                EventManager.Instance.TriggerEvent(new UnlockCityPointsEvent(unlockPoints));
            }

            if (!unlockByTrigger && unlockWorldMapPoints.Length > 0)
            {
                EventManager.Instance.TriggerEvent(new UnlockWorldMapPointEvent(unlockWorldMapPoints));
            }

            // With no cutscene playing the player is put into Sequence, otherwise into Cutscene.
            if (AreaController.Instance.PlayingCutscene == string.Empty)
            {
                player.GetComponent<PlayerController>().ControllerState = PlayerController.PlayerControllerState.Sequence;
            }
            else
            {
                player.GetComponent<PlayerController>().ControllerState = PlayerController.PlayerControllerState.Cutscene;
            }
            // Within the same area the move also carries the unlock points and connection SFX; a
            // change of area passes only destination and portal.
            if (AreaController.Instance.IsSameArea(des))
            {                
                AreaController.Instance.MoveToSubArea(player, des, portal, unlockPoints, sfx);
            }
            else
            {                
                AreaController.Instance.ChangeArea(player, des, portal);
            }
        }
    }
    /// <summary>
    /// Cameras tagged SecondaryCamera use the secondary horizontal FOV; every other camera uses the
    /// main one and is given a CameraQualitySetter if it has none.
    /// </summary>
    public void SetCameraVerticalFOV()
    {
        foreach (Camera cam in cameras)
        {
            if(cam.tag == "SecondaryCamera")
            {
                //Set Camera in Minimap
                cam.fieldOfView = ConvertToVerticalFOV(this.subArea.secondaryHorizontalFOV);
            }
            else
            {
                //Set Main Camera
                cam.fieldOfView = ConvertToVerticalFOV(this.subArea.mainHorizontalFOV);
                CameraQualitySetter setter = cam.GetComponent<CameraQualitySetter>();
                if (setter == null)
                {
                    setter = cam.gameObject.AddComponent<CameraQualitySetter>();
                }
            }
        }

    }
    /// <summary>
    /// Example: 90 degrees on a 1920x1080 screen gives aspect 0.5625, tan(45°) = 1, so atan(0.5625)
    /// is about 29.36 degrees, doubled to about 58.7 degrees.
    /// </summary>
    public float ConvertToVerticalFOV(float hFOV)
    {
        //Formula: 2 * tanâ»Â¹ (Tan (H ° / 2) / (W / H)) = V °;
        //V - Vertical angle
        //H - Horizontal angle
        //W - Width
        //H - Height

        //Get rendering aspect
        float aspect = (float)Screen.height / (float)Screen.width;

        //Convert horizontalFOV to radians
        float HorizontalFOV_toRadian = hFOV * Mathf.Deg2Rad;        

        //Get Vertical angle / (W / H)
        float dividedBy = Mathf.Tan(HorizontalFOV_toRadian/2) * aspect;

        //VFOV
        float VFOV = 2 * Mathf.Atan(dividedBy) * Mathf.Rad2Deg;

        return VFOV;
    }
}
