using UnityEngine;

namespace Calberix.battle
{
    /// <summary>
    /// The battle camera starts following the object; null ends following.
    /// </summary>
    public class CameraFollowEvent : GameEvent
    {
        public Transform FollowedObject;

        public CameraFollowEvent(Transform followedObject)
        {
            FollowedObject = followedObject;
        }
    }

    public class CameraPreviewEncounter : GameEvent
    {
        public CameraPreviewEncounter() { }
    }

    public class CameraStartBattle : GameEvent
    {
        public CameraStartBattle() { }
    }

    public class CameraEndBattle : GameEvent
    {
        public CameraEndBattle() { }
    }

    public class CameraRandomView : GameEvent
    {
        public CameraRandomView() { }
    }

    public class CameraGameOver : GameEvent
    {
        public CameraGameOver() { }
    }

    /// <summary>
    /// A boss died: the camera moves under the boss's death camera helper.
    /// </summary>
    public class CameraDeadCinematic : GameEvent
    {
        public Battler bat;
        public Transform deadTrans;

        public CameraDeadCinematic(Battler battler, Transform deadCamera)
        {
            bat = battler;
            deadTrans = deadCamera;
        }
    }

    /// <summary>
    /// The camera that now renders the battle.
    /// </summary>
    public class ChangeBattleCameraEvent : GameEvent
    {
        public Camera NewCamera;

        public ChangeBattleCameraEvent(Camera newCamera)
        {
            NewCamera = newCamera;
        }
    }

    public class UpdateInfoTextEvent : GameEvent
    {
        public string NewInfo;

        public UpdateInfoTextEvent(string newInfo)
        {
            NewInfo = newInfo;
        }
    }
}
