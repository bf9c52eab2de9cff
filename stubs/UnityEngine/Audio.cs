// Stand-in for the Unity engine's audio types (not Unity itself): sources, clips, mixers and the listener keep their
// settings and play nothing. A source that is told to play reports playing until its clip's length has passed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
    public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }
    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

    public sealed class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get; set; }
        public int channels { get; set; } = 2;
        public int frequency { get; set; } = 44100;
        public bool LoadAudioData() { return true; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        float m_StartedAt = -1f;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public int priority { get; set; } = 128;
        public bool bypassEffects { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float time { get { return isPlaying ? UnityEngine.Time.time - m_StartedAt : 0f; } set { m_StartedAt = UnityEngine.Time.time - value; } }
        public int timeSamples { get; set; }
        public bool isPlaying { get { return m_StartedAt >= 0f && (loop || clip == null || UnityEngine.Time.time - m_StartedAt < clip.length / Math.Max(0.01f, Math.Abs(pitch))); } }
        public void Play() { m_StartedAt = UnityEngine.Time.time; }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { m_StartedAt = UnityEngine.Time.time + delay; }
        public void PlayScheduled(double time) { Play(); }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_StartedAt = -1f; }
        public void Pause() { m_StartedAt = -1f; }
        public void UnPause() { }
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
        public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
    }
    public sealed class AudioReverbZone : Behaviour { }
    public sealed class AudioLowPassFilter : Behaviour { public float cutoffFrequency { get; set; } = 5000f; }
    public sealed class AudioHighPassFilter : Behaviour { public float cutoffFrequency { get; set; } = 5000f; }

    public static class AudioSettings
    {
        public static double dspTime { get { return UnityEngine.Time.unscaledTime; } }
        public static int outputSampleRate { get; set; } = 44100;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Params = new Dictionary<string, float>();
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool SetFloat(string name, float value) { m_Params[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return m_Params.TryGetValue(name, out value); }
        public bool ClearFloat(string name) { return m_Params.Remove(name); }
        public AudioMixerSnapshot FindSnapshot(string name) { return new AudioMixerSnapshot { name = name, audioMixer = this }; }
        public AudioMixerGroup[] FindMatchingGroups(string subPath) { return new[] { new AudioMixerGroup { name = subPath, audioMixer = this } }; }
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach) { }
    }
    public class AudioMixerGroup : Object { public AudioMixer audioMixer { get; set; } }
    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; set; }
        public void TransitionTo(float timeToReach) { }
    }
}
