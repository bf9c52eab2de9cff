// Stand-in for the Unity engine's particle systems (not Unity itself): they keep their settings and know whether they
// play; no particle is simulated or drawn. Emitted particles are counted so that callers that wait for them end.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemGradientMode { Gradient = 1 }

    public class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color color { get; set; }
            public Color colorMax { get; set; }
            public Gradient gradient { get; set; }
            public MinMaxGradient(Color color) : this() { this.color = color; colorMax = color; }
            public MinMaxGradient(Gradient gradient) : this() { mode = ParticleSystemGradientMode.Gradient; this.gradient = gradient; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        internal sealed class Settings
        {
            public float radius = 1f;
            public bool loop = true;
            public int maxParticles = 1000;
            public MinMaxGradient colorOverLifetime = Color.white;
        }
        internal readonly Settings m_S = new Settings();
        bool m_Playing, m_Paused;
        int m_Count;

        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        IEnumerable<ParticleSystem> Tree(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var p in Tree(withChildren)) { p.m_Playing = true; p.m_Paused = false; } }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { foreach (var p in Tree(withChildren)) { p.m_Playing = false; p.m_Paused = false; if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.m_Count = 0; } }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (var p in Tree(withChildren)) p.m_Paused = true; }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { foreach (var p in Tree(withChildren)) p.m_Count = 0; }
        public bool IsAlive() { return IsAlive(true); }
        /// <summary>
        /// A system counts as alive only while it plays. Unity's IsAlive stays true after Stop
        /// while emitted particles remain, and also while a non-looping system runs its duration.
        /// </summary>
        public bool IsAlive(bool withChildren) { return Tree(withChildren).Any(p => p.m_Playing && (p.m_S.loop || p.m_Count > 0)); }
        /// <summary>
        /// Emitted particles never expire here; only Clear or StopEmittingAndClear set the count
        /// back to zero. Unity's particles die at the end of their lifetime.
        /// </summary>
        public void Emit(int count) { m_Count = Math.Min(m_S.maxParticles, m_Count + Math.Max(0, count)); }

        public struct ShapeModule
        {
            readonly ParticleSystem m_P;
            internal ShapeModule(ParticleSystem p) { m_P = p; }
            public float radius { get { return m_P.m_S.radius; } set { m_P.m_S.radius = value; } }
        }
        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem m_P;
            internal ColorOverLifetimeModule(ParticleSystem p) { m_P = p; }
            public MinMaxGradient color { get { return m_P.m_S.colorOverLifetime; } set { m_P.m_S.colorOverLifetime = value; } }
        }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }
    }

    /// <summary>The legacy particle emitter: keeps its settings, emits nothing visible.</summary>
    public class ParticleEmitter : Component
    {
        public void Simulate(float deltaTime) { }
    }
    public sealed class EllipsoidParticleEmitter : ParticleEmitter { }
}
