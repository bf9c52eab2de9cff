/*
 * Before sending the player back to the world with TransData, clears the current room's monsters
 * if the room is not safe, or runs an autosave check if it is. Without an AreaController it goes
 * straight to the transition.
 */
using UnityEngine;

public class EndCinematicsFlux: MonoBehaviour 
{
	public TransitionData TransData;
	
	public void FireEvent()
    {
        if (AreaController.Instance != null)
        {
            if (!AreaController.Instance.CurrRoom.IsRoomSafe())
            {
                AreaController.Instance.CurrRoom.ClearAllMonster();
            }
            else
            {
                AutoSaveController.Instance.CheckAutoSave(true);
            }
        }

        WorldSceneManager.TransToWorld(TransData);
    }
}
