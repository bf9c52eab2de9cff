// Stand-in for the Unity engine's particle systems (not Unity itself): they keep their settings and know whether they
// play; no particle is simulated or drawn. Emitted particles are counted so that callers that wait for them end.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }
    public enum ParticleSystemScalingMode { Hierarchy, Local, Shape }
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }
    public enum ParticleSystemShapeType { Sphere, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, Circle = 10, Edge = 12 }
    public enum ParticleSystemRenderMode { Billboard, Stretch, HorizontalBillboard, VerticalBillboard, Mesh }

    public class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }
            public AnimationCurve curve { get; set; }
            public MinMaxCurve(float constant) : this() { this.constant = constant; constantMax = constant; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { mode = ParticleSystemCurveMode.Curve; curveMultiplier = multiplier; this.curve = curve; }
            public float Evaluate(float time) { return mode == ParticleSystemCurveMode.Curve && curve != null ? curve.Evaluate(time) * curveMultiplier : mode == ParticleSystemCurveMode.TwoConstants ? (constantMin + constantMax) / 2f : constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color color { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Gradient gradient { get; set; }
            public MinMaxGradient(Color color) : this() { this.color = color; colorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
            public MinMaxGradient(Gradient gradient) : this() { mode = ParticleSystemGradientMode.Gradient; this.gradient = gradient; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
        }

        internal sealed class Settings
        {
            public float duration = 5f, startDelay, startLifetime = 5f, startSpeed = 5f, startSize = 1f, startRotation, gravityModifier, simulationSpeed = 1f, rateOverTime = 10f, rateOverDistance, radius = 1f, angle = 25f;
            public bool loop = true, playOnAwake = true, emissionEnabled = true, shapeEnabled = true, prewarm;
            public int maxParticles = 1000;
            public Color startColor = Color.white;
            public MinMaxCurve startLifetimeCurve = 5f, startSpeedCurve = 5f, startSizeCurve = 1f, startRotationCurve = 0f, startDelayCurve = 0f, rateCurve = 10f, gravityCurve = 0f;
            public MinMaxGradient startColorGradient = Color.white;
            public ParticleSystemSimulationSpace space;
            public ParticleSystemScalingMode scaling;
            public ParticleSystemShapeType shape = ParticleSystemShapeType.Cone;
            public Vector3 box = Vector3.one;
            public bool colorOverLifetimeEnabled;
            public MinMaxGradient colorOverLifetime = Color.white;
            public readonly List<Burst> bursts = new List<Burst>();
        }
        internal readonly Settings m_S = new Settings();
        bool m_Playing, m_Paused;
        int m_Count;

        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        public bool isPaused { get { return m_Paused; } }
        public bool isStopped { get { return !m_Playing; } }
        public bool isEmitting { get { return m_Playing && !m_Paused; } }
        public int particleCount { get { return m_Count; } }
        public float time { get; set; }
        public float duration { get { return m_S.duration; } }
        public bool loop { get { return m_S.loop; } set { m_S.loop = value; } }
        public bool playOnAwake { get { return m_S.playOnAwake; } set { m_S.playOnAwake = value; } }
        public float startDelay { get { return m_S.startDelay; } set { m_S.startDelay = value; } }
        public float startLifetime { get { return m_S.startLifetime; } set { m_S.startLifetime = value; } }
        public float startSpeed { get { return m_S.startSpeed; } set { m_S.startSpeed = value; } }
        public float startSize { get { return m_S.startSize; } set { m_S.startSize = value; } }
        public float startRotation { get { return m_S.startRotation; } set { m_S.startRotation = value; } }
        public Color startColor { get { return m_S.startColor; } set { m_S.startColor = value; } }
        public float gravityModifier { get { return m_S.gravityModifier; } set { m_S.gravityModifier = value; } }
        public float playbackSpeed { get { return m_S.simulationSpeed; } set { m_S.simulationSpeed = value; } }
        public float emissionRate { get { return m_S.rateOverTime; } set { m_S.rateOverTime = value; } }
        public bool enableEmission { get { return m_S.emissionEnabled; } set { m_S.emissionEnabled = value; } }
        public int maxParticles { get { return m_S.maxParticles; } set { m_S.maxParticles = value; } }
        public ParticleSystemSimulationSpace simulationSpace { get { return m_S.space; } set { m_S.space = value; } }
        public uint randomSeed { get; set; }
        public bool useAutoRandomSeed { get; set; } = true;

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
        public bool IsAlive(bool withChildren) { return Tree(withChildren).Any(p => p.m_Playing && (p.m_S.loop || p.m_Count > 0)); }
        public void Emit(int count) { m_Count = Math.Min(m_S.maxParticles, m_Count + Math.Max(0, count)); }
        public void Emit(EmitParams emitParams, int count) { Emit(count); }
        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
        public void Simulate(float t, bool withChildren, bool restart) { foreach (var p in Tree(withChildren)) { p.time = restart ? t : p.time + t; p.m_Paused = true; p.m_Playing = true; } }
        public int GetParticles(Particle[] particles) { int n = Math.Min(particles.Length, m_Count); return n; }
        public void SetParticles(Particle[] particles, int size) { m_Count = size; }

        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float startSize { get; set; }
            public float startLifetime { get; set; }
            public Color32 startColor { get; set; }
        }
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public float startSize { get; set; }
            public Color32 startColor { get; set; }
            public float rotation { get; set; }
        }
        public struct Burst
        {
            public float time { get; set; }
            public short minCount { get; set; }
            public short maxCount { get; set; }
            public Burst(float time, short count) : this() { this.time = time; minCount = maxCount = count; }
            public Burst(float time, short minCount, short maxCount) : this() { this.time = time; this.minCount = minCount; this.maxCount = maxCount; }
        }

        public struct MainModule
        {
            readonly ParticleSystem m_P;
            internal MainModule(ParticleSystem p) { m_P = p; }
            Settings S { get { return m_P.m_S; } }
            public float duration { get { return S.duration; } set { S.duration = value; } }
            public bool loop { get { return S.loop; } set { S.loop = value; } }
            public bool prewarm { get { return S.prewarm; } set { S.prewarm = value; } }
            public bool playOnAwake { get { return S.playOnAwake; } set { S.playOnAwake = value; } }
            public MinMaxCurve startDelay { get { return S.startDelayCurve; } set { S.startDelayCurve = value; S.startDelay = value.constant; } }
            public MinMaxCurve startLifetime { get { return S.startLifetimeCurve; } set { S.startLifetimeCurve = value; S.startLifetime = value.constant; } }
            public MinMaxCurve startSpeed { get { return S.startSpeedCurve; } set { S.startSpeedCurve = value; S.startSpeed = value.constant; } }
            public MinMaxCurve startSize { get { return S.startSizeCurve; } set { S.startSizeCurve = value; S.startSize = value.constant; } }
            public MinMaxCurve startRotation { get { return S.startRotationCurve; } set { S.startRotationCurve = value; S.startRotation = value.constant; } }
            public MinMaxGradient startColor { get { return S.startColorGradient; } set { S.startColorGradient = value; S.startColor = value.color; } }
            public MinMaxCurve gravityModifier { get { return S.gravityCurve; } set { S.gravityCurve = value; S.gravityModifier = value.constant; } }
            public float simulationSpeed { get { return S.simulationSpeed; } set { S.simulationSpeed = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return S.space; } set { S.space = value; } }
            public ParticleSystemScalingMode scalingMode { get { return S.scaling; } set { S.scaling = value; } }
            public int maxParticles { get { return S.maxParticles; } set { S.maxParticles = value; } }
            public float startLifetimeMultiplier { get { return S.startLifetime; } set { S.startLifetime = value; } }
            public float startSpeedMultiplier { get { return S.startSpeed; } set { S.startSpeed = value; } }
            public float startSizeMultiplier { get { return S.startSize; } set { S.startSize = value; } }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem m_P;
            internal EmissionModule(ParticleSystem p) { m_P = p; }
            public bool enabled { get { return m_P.m_S.emissionEnabled; } set { m_P.m_S.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return m_P.m_S.rateCurve; } set { m_P.m_S.rateCurve = value; m_P.m_S.rateOverTime = value.constant; } }
            public MinMaxCurve rate { get { return rateOverTime; } set { rateOverTime = value; } }
            public float rateOverTimeMultiplier { get { return m_P.m_S.rateOverTime; } set { m_P.m_S.rateOverTime = value; } }
            public MinMaxCurve rateOverDistance { get { return m_P.m_S.rateOverDistance; } set { m_P.m_S.rateOverDistance = value.constant; } }
            public int burstCount { get { return m_P.m_S.bursts.Count; } }
            public void SetBursts(Burst[] bursts) { m_P.m_S.bursts.Clear(); m_P.m_S.bursts.AddRange(bursts); }
            public void SetBursts(Burst[] bursts, int size) { m_P.m_S.bursts.Clear(); m_P.m_S.bursts.AddRange(bursts.Take(size)); }
            public int GetBursts(Burst[] bursts) { int n = Math.Min(bursts.Length, m_P.m_S.bursts.Count); m_P.m_S.bursts.CopyTo(0, bursts, 0, n); return n; }
        }
        public struct ShapeModule
        {
            readonly ParticleSystem m_P;
            internal ShapeModule(ParticleSystem p) { m_P = p; }
            public bool enabled { get { return m_P.m_S.shapeEnabled; } set { m_P.m_S.shapeEnabled = value; } }
            public ParticleSystemShapeType shapeType { get { return m_P.m_S.shape; } set { m_P.m_S.shape = value; } }
            public float radius { get { return m_P.m_S.radius; } set { m_P.m_S.radius = value; } }
            public float angle { get { return m_P.m_S.angle; } set { m_P.m_S.angle = value; } }
            public Vector3 box { get { return m_P.m_S.box; } set { m_P.m_S.box = value; } }
            public Vector3 scale { get { return m_P.m_S.box; } set { m_P.m_S.box = value; } }
            public Mesh mesh { get; set; }
        }
        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem m_P;
            internal ColorOverLifetimeModule(ParticleSystem p) { m_P = p; }
            public bool enabled { get { return m_P.m_S.colorOverLifetimeEnabled; } set { m_P.m_S.colorOverLifetimeEnabled = value; } }
            public MinMaxGradient color { get { return m_P.m_S.colorOverLifetime; } set { m_P.m_S.colorOverLifetime = value; } }
        }
        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; }
        public Mesh mesh { get; set; }
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
        public float maxParticleSize { get; set; } = 0.5f;
        public Material trailMaterial { get; set; }
    }

    /// <summary>The legacy particle emitter: keeps its settings, emits nothing visible.</summary>
    public class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
        public float minSize { get; set; } = 0.1f;
        public float maxSize { get; set; } = 0.1f;
        public float minEnergy { get; set; } = 3f;
        public float maxEnergy { get; set; } = 3f;
        public float minEmission { get; set; } = 50f;
        public float maxEmission { get; set; } = 50f;
        public Vector3 localVelocity { get; set; }
        public Vector3 worldVelocity { get; set; }
        public bool useWorldSpace { get; set; }
        public int particleCount { get; private set; }
        public bool enabled { get; set; } = true;
        public void Emit() { particleCount++; }
        public void Emit(int count) { particleCount += count; }
        public void ClearParticles() { particleCount = 0; }
        public void Simulate(float deltaTime) { }
    }
    public sealed class EllipsoidParticleEmitter : ParticleEmitter { public Vector3 ellipsoid { get; set; } = Vector3.one; public float minEmitterRange { get; set; } }
    public sealed class ParticleAnimator : Component { public bool autodestruct { get; set; } public Color[] colorAnimation { get; set; } = new Color[5]; }
    public sealed class ParticleRenderer : Renderer { }
}
