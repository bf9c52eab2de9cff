// Stand-in for the Wwise sound engine's Unity interface (AkSoundEngine, AkAudioListener,
// AkCurveInterpolation). It is not Wwise: it loads no sound bank and plays nothing. It accepts what
// the game sends (event posts, stops, game parameter values), remembers it, and lets the host and
// tests read it back (the members under "Driving API", which are not Wwise's).
using System.Collections.Generic;
using UnityEngine;

/// <summary>Fade curve of a stop.</summary>
public enum AkCurveInterpolation
{
    AkCurveInterpolation_Exp1
}

/// <summary>The listener component; the stand-in hears nothing, the game only turns it on and off.</summary>
public class AkAudioListener : MonoBehaviour
{
}

/// <summary>One event post as the engine received it.</summary>
public sealed class AkPost
{
    public uint EventId;
    /// <summary>The id PostEvent returned for it; 0 when the post was refused.</summary>
    public uint PlayingId;
    /// <summary>The object the event was posted on.</summary>
    public GameObject GameObject;
    public int Frame;
}

/// <summary>One stop of a playing id.</summary>
public sealed class AkStop
{
    public uint PlayingId;
    public int FadeMilliseconds;
    public AkCurveInterpolation Curve;
    /// <summary>False when the id was not playing (never returned by PostEvent, or stopped before).</summary>
    public bool WasPlaying;
}

public static class AkSoundEngine
{
    static readonly List<AkPost> posts = new List<AkPost>();
    static readonly List<AkStop> stops = new List<AkStop>();
    static readonly Dictionary<uint, AkPost> playing = new Dictionary<uint, AkPost>();
    static readonly Dictionary<(uint, GameObject), float> rtpc = new Dictionary<(uint, GameObject), float>();
    static uint lastPlayingId;

    /// <summary>
    /// Posts an event on a game object and returns a new playing id for it. Event id 0 names no
    /// event: the post is refused and 0 (no playing id) comes back.
    /// </summary>
    public static uint PostEvent(uint in_eventID, GameObject in_gameObjectID)
    {
        var post = new AkPost { EventId = in_eventID, GameObject = in_gameObjectID, Frame = Time.frameCount };
        if (in_eventID != 0)
        {
            post.PlayingId = ++lastPlayingId;
            playing[post.PlayingId] = post;
        }
        posts.Add(post);
        return post.PlayingId;
    }

    public static void StopPlayingID(uint in_playingID)
    {
        StopPlayingID(in_playingID, 0, AkCurveInterpolation.AkCurveInterpolation_Exp1);
    }

    /// <summary>Stops one playing id, fading out over the given time.</summary>
    public static void StopPlayingID(uint in_playingID, int in_uTransitionDuration, AkCurveInterpolation in_eFadeCurve)
    {
        stops.Add(new AkStop
        {
            PlayingId = in_playingID,
            FadeMilliseconds = in_uTransitionDuration,
            Curve = in_eFadeCurve,
            WasPlaying = playing.Remove(in_playingID)
        });
    }

    /// <summary>Stops everything that plays.</summary>
    public static void StopAll()
    {
        playing.Clear();
    }

    /// <summary>Sets a game parameter for every object.</summary>
    public static void SetRTPCValue(string in_pszRtpcName, float in_value)
    {
        rtpc[(IdOf(in_pszRtpcName), null)] = in_value;
    }

    /// <summary>Sets a game parameter for one object (every object when it is null).</summary>
    public static void SetRTPCValue(uint in_rtpcID, float in_value, GameObject in_gameObjectID)
    {
        rtpc[(in_rtpcID, in_gameObjectID)] = in_value;
    }

    /// <summary>
    /// The engine knows events and parameters by the id of their name: the 32-bit FNV-1 hash of the
    /// lower-case name, so a name and its AK constant reach the same entry.
    /// </summary>
    static uint IdOf(string name)
    {
        uint hash = 2166136261;
        foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name.ToLowerInvariant()))
        {
            hash *= 16777619;
            hash ^= b;
        }
        return hash;
    }

    // ---- Driving API (host and tests; not Wwise's) ----

    /// <summary>Every post since the last Forget, oldest first.</summary>
    public static IReadOnlyList<AkPost> Posts => posts;

    /// <summary>Every stop of a playing id since the last Forget, oldest first.</summary>
    public static IReadOnlyList<AkStop> Stops => stops;

    /// <summary>The posts that still play (not stopped by id or by StopAll).</summary>
    public static IEnumerable<AkPost> Playing => playing.Values;

    public static bool IsPlaying(uint playingId) => playing.ContainsKey(playingId);

    /// <summary>The last value set for a game parameter on an object (null: the global value), or null if none.</summary>
    public static float? RTPCValue(uint rtpcId, GameObject gameObject = null)
    {
        return rtpc.TryGetValue((rtpcId, gameObject), out float v) ? v : (float?)null;
    }

    public static float? RTPCValue(string rtpcName, GameObject gameObject = null)
    {
        return RTPCValue(IdOf(rtpcName), gameObject);
    }

    /// <summary>Forgets everything received (tests call it after Engine.Reset).</summary>
    public static void Forget()
    {
        posts.Clear();
        stops.Clear();
        playing.Clear();
        rtpc.Clear();
    }
}
