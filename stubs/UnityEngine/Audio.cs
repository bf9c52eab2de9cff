// Stand-in for the Unity engine's audio types (not Unity itself): sources, clips, mixers and the listener keep their
// settings and play nothing. A source that is told to play reports playing until its clip's length has passed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        float m_StartedAt = -1f;
        public AudioClip clip { get; set; }
        public void Play() { m_StartedAt = UnityEngine.Time.time; }
        public void PlayOneShot(AudioClip clip) { }
        public void Stop() { m_StartedAt = -1f; }
        public void Pause() { m_StartedAt = -1f; }
        public void UnPause() { }
    }
}

namespace UnityEngine.Audio
{
    // src/ imports this namespace and uses nothing from it: the marker keeps the namespace in being.
    internal static class NamespaceMarker { }
}
