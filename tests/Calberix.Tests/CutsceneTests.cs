/*
 * Builds cutscene and video objects by hand and runs the engine clock to check two game scripts.
 * FChildMeshRendererDisable must switch a child MeshRenderer off only between its event's start
 * and end, and VideoLooper must keep a MediaPlayer from ever raising FinishedPlaying. Times are in
 * seconds of engine time.
 */
using Flux;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using Xunit;

/// <summary>Cutscene and video scripts of the game whose rules the host's story does not reach: a Flux event
/// that hides meshes for its length, and the looping video.</summary>
public class CutsceneTests : GameTest
{
    /// <summary>
    /// Makes an event of type T on its own GameObject, named after the type and parented under the
    /// sequence, with StartTime and Length in seconds; start 0.5 and length 1 make it span 0.5 to
    /// 1.5.
    /// </summary>
    static T AddEvent<T>(GameObject sequence, float start, float length) where T : FEvent
    {
        var e = new GameObject(typeof(T).Name).AddComponent<T>();
        e.transform.SetParent(sequence.transform);
        e.StartTime = start;
        e.Length = length;
        return e;
    }

    [Fact]
    public void FluxRendererEventHidesMeshesWhileItLastsAndShowsThemAgainAtItsEnd()
    {
        var sequence = new GameObject("Cutscene").AddComponent<FSequence>();
        var actor = new GameObject("Actor");
        var body = new GameObject("Body").AddComponent<MeshRenderer>();
        body.transform.SetParent(actor.transform);
        // Event from 0.5 s to 1.5 s: Active false turns the owner's child renderers off, and
        // SetOppositeOnFinish turns them back on when it ends.
        var hide = AddEvent<FChildMeshRendererDisable>(sequence.gameObject, 0.5f, 1f);
        hide.Owner = actor.transform;
        hide.Active = false;
        hide.SetOppositeOnFinish = true;

        sequence.Play();
        // The clock reaches 0.4 s (before the event), then 0.9 s (inside it), then 1.6 s (after
        // its end at 1.5 s).
        Engine.RunSeconds(0.4f);
        Assert.True(body.enabled);
        Engine.RunSeconds(0.5f);
        Assert.False(body.enabled);
        Engine.RunSeconds(0.7f);
        Assert.True(body.enabled);
    }

    [Fact]
    public void VideoLooperRewindsBeforeTheEndSoTheVideoNeverFinishes()
    {
        var go = new GameObject("Video");
        var player = go.AddComponent<MediaPlayer>();
        // A one-second clip, so three seconds of running would pass its end three times if it were
        // not rewound.
        player.DurationMs = 1000f;
        int finished = 0;
        player.Events.AddListener((mp, type, error) => { if (type == MediaPlayerEvent.EventType.FinishedPlaying) finished++; });
        go.AddComponent<VideoLooper>()._media = player;

        Engine.RunSeconds(3f);
        Assert.True(player.Control.IsPlaying());
        Assert.Equal(0, finished);
        // Still playing, no finish event, and a time below the duration together show the looper
        // rewinds before the end is reached.
        Assert.True(player.Control.GetCurrentTimeMs() < 1000f);
    }
}
