/*
 * Declares the events that battle code raises to drive the battle camera and the info text. Each
 * is a GameEvent subclass whose constructor only stores its arguments in public fields. The
 * preview, start, end, random-view and game-over events carry no data, so the event type alone is
 * the message. The follow, change-camera and info-text events carry a transform, a camera or a
 * string.
 */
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

    /// <summary>
    /// Has no fields; every one of the parameterless events below works the same way, and a
    /// receiver can tell them apart only by type.
    /// </summary>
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

    /// <summary>
    /// Carries the new text as given; nothing here checks it for null or empty.
    /// </summary>
    public class UpdateInfoTextEvent : GameEvent
    {
        public string NewInfo;

        public UpdateInfoTextEvent(string newInfo)
        {
            NewInfo = newInfo;
        }
    }
}
