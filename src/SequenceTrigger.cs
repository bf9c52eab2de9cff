using UnityEngine;

/// <summary>
/// Starts the story event that RoomController hands it (EventData) when the party leader walks in, and marks the
/// event finished.
/// </summary>
public class SequenceTrigger : WorldTrigger
{
    public StoryData EventData;

    public void Play()
    {
        WorldSceneManager.TransWorldToSequence(AreaController.Instance.CurrPrefab, AreaController.Instance.CurrPlayer, EventData.Scene.WorldEvent);
        PartyManager.SceneFinished(EventData.ID);
    }
}
