// Stand-in for the Unity engine's animation types (not Unity itself): Animator keeps its parameters and the state
// it was told to play, and plays nothing (a played state reads as finished); as in Unity, a state played takes over
// at the animator's next update (here: from the next frame on), so the frame that plays it still reads the state
// before. The legacy Animation likewise.
// AnimationCurve evaluates its keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Backs the Unity animation API with plain dictionaries: Animator keeps its parameters by hash
    /// and its played states by layer, while most other queries give fixed values instead of
    /// results from animated clips.
    /// </summary>
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum HumanBodyBones { Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head, LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand }
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
        public int nameHash { get { return Animator.StringToHash(name); } }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal int m_FullHash, m_ShortHash, m_TagHash;
        internal float m_NormalizedTime, m_Length;
        public bool IsName(string name) { return m_Name != null && (m_Name == name || m_Name.EndsWith("." + name) || name.EndsWith("." + m_Name)); }
        public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_TagHash; }
        public int fullPathHash { get { return m_FullHash; } }
        public int nameHash { get { return m_FullHash; } }
        public int shortNameHash { get { return m_ShortHash; } }
        public int tagHash { get { return m_TagHash; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        /// <summary>
        /// speed and speedMultiplier always read 1 and loop always reads false here, whereas Unity
        /// reports the values set on the state.
        /// </summary>
        public float speed { get { return 1f; } }
        public float speedMultiplier { get { return 1f; } }
        public bool loop { get { return false; } }
    }
    public struct AnimatorTransitionInfo
    {
        public bool IsName(string name) { return false; }
        public bool IsUserName(string name) { return false; }
        public bool anyState { get { return false; } }
        public float normalizedTime { get { return 0f; } }
        public int nameHash { get { return 0; } }
    }
    public struct AnimatorClipInfo { public AnimationClip clip { get; set; } public float weight { get; set; } }

    public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips { get; set; } = new AnimationClip[0]; }
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> m_Overrides = new Dictionary<string, AnimationClip>();
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimationClip this[string name] { get { return m_Overrides.TryGetValue(name, out var c) ? c : null; } set { m_Overrides[name] = value; } }
        public AnimationClip this[AnimationClip clip] { get { return clip == null ? null : this[clip.name]; } set { if (clip != null) this[clip.name] = value; } }
        public int overridesCount { get { return m_Overrides.Count; } }
    }
    /// <summary>
    /// isValid and isHuman are always true here, while in Unity a generic (non-humanoid) avatar
    /// reports isHuman as false.
    /// </summary>
    public class Avatar : Object { public bool isValid { get { return true; } } public bool isHuman { get { return true; } } }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
        readonly Dictionary<int, string> m_ParamNames = new Dictionary<int, string>();
        readonly Dictionary<int, string> m_States = new Dictionary<int, string>();
        readonly Dictionary<int, KeyValuePair<string, int>> m_Played = new Dictionary<int, KeyValuePair<string, int>>();
        readonly Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();

        public static int StringToHash(string name)
        {
            unchecked { uint h = 2166136261; foreach (char c in name ?? "") { h ^= c; h *= 16777619; } return (int)h; }
        }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public Avatar avatar { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool isInitialized { get { return true; } }
        public bool hasBoundPlayables { get { return false; } }
        public bool isHuman { get { return avatar != null && avatar.isHuman; } }
        public int layerCount { get { return Math.Max(1, m_LayerWeights.Count); } }
        public bool fireEvents { get; set; } = true;
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public Vector3 deltaPosition { get { return Vector3.zero; } }
        public Quaternion deltaRotation { get { return Quaternion.identity; } }
        public Vector3 rootPosition { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rootRotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public Vector3 velocity { get { return Vector3.zero; } }
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                return m_Params.Select(kv => new AnimatorControllerParameter
                {
                    name = m_ParamNames[kv.Key],
                    type = kv.Value is float ? AnimatorControllerParameterType.Float : kv.Value is int ? AnimatorControllerParameterType.Int : AnimatorControllerParameterType.Bool
                }).ToArray();
            }
        }
        public int parameterCount { get { return m_Params.Count; } }

        /// <summary>
        /// A name not seen before is added as a new parameter here; Unity changes only parameters
        /// its controller defines and logs a warning for others.
        /// </summary>
        void Set(string name, object v) { int h = StringToHash(name); m_ParamNames[h] = name; m_Params[h] = v; }
        void Set(int id, object v) { if (!m_ParamNames.ContainsKey(id)) m_ParamNames[id] = "#" + id; m_Params[id] = v; }
        T Get<T>(int id) { return m_Params.TryGetValue(id, out var v) && v is T t ? t : default(T); }

        public void SetFloat(string name, float value) { Set(name, value); }
        /// <summary>
        /// The damped overloads ignore dampTime and deltaTime and set the value at once, where
        /// Unity moves it toward the target over successive calls.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { Set(name, value); }
        public void SetFloat(int id, float value) { Set(id, value); }
        public void SetFloat(int id, float value, float dampTime, float deltaTime) { Set(id, value); }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public void SetInteger(string name, int value) { Set(name, value); }
        public void SetInteger(int id, int value) { Set(id, value); }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
        public int GetInteger(int id) { return Get<int>(id); }
        public void SetBool(string name, bool value) { Set(name, value); }
        public void SetBool(int id, bool value) { Set(id, value); }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        /// <summary>A trigger is set until a state consumes it; with nothing playing, it stays set until reset.</summary>
        public void SetTrigger(string name) { Set(name, true); }
        public void SetTrigger(int id) { Set(id, true); }
        public void ResetTrigger(string name) { Set(name, false); }
        public void ResetTrigger(int id) { Set(id, false); }
        public bool IsParameterControlledByCurve(string name) { return false; }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        /// <summary>
        /// A layer of -1 is stored as layer 0 here, and normalizedTime is ignored; in Unity, -1
        /// plays the first state with that name in any layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { m_Played[Math.Max(0, layer)] = new KeyValuePair<string, int>(stateName, Time.frameCount); }
        /// <summary>
        /// A hash is recorded as "#" followed by its number, so state info read back carries hashes
        /// of that text, not the hash that was passed.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) { Play("#" + stateNameHash, layer, normalizedTime); }
        /// <summary>The animator's update: states played before this frame take over.</summary>
        void UpdateStates()
        {
            foreach (var played in m_Played.Where(p => p.Value.Value < Time.frameCount).ToList())
            {
                m_States[played.Key] = played.Value.Key;
                m_Played.Remove(played.Key);
            }
        }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = 0f) { Play(stateName, layer, 0f); }
        /// <summary>
        /// The CrossFade overloads ignore the duration and play at once, so IsInTransition stays
        /// false; Unity blends over the transition duration.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer); }
        public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = 0f) { Play(stateNameHash, layer); }
        public void CrossFadeInFixedTime(string stateName, float transitionDuration, int layer = -1, float fixedTime = 0f) { Play(stateName, layer); }
        /// <summary>
        /// HasState is always true here, while Unity checks the controller for that state.
        /// </summary>
        public bool HasState(int layerIndex, int stateID) { return true; }
        /// <summary>The state last played on the layer; nothing animates, so it reads as played through (normalizedTime 1).</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            UpdateStates();
            m_States.TryGetValue(layerIndex, out var n);
            n = n ?? "";
            var shortName = n.Contains('.') ? n.Substring(n.LastIndexOf('.') + 1) : n;
            return new AnimatorStateInfo { m_Name = n, m_FullHash = StringToHash(n), m_ShortHash = StringToHash(shortName), m_NormalizedTime = 1f, m_Length = 0f };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(); }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
        public bool IsInTransition(int layerIndex) { return false; }
        public float GetLayerWeight(int layerIndex) { return m_LayerWeights.TryGetValue(layerIndex, out var w) ? w : (layerIndex == 0 ? 1f : 0f); }
        public void SetLayerWeight(int layerIndex, float weight) { m_LayerWeights[layerIndex] = weight; }
        /// <summary>
        /// Any name gives 0 here; Unity gives -1 for a name that matches no layer.
        /// </summary>
        public int GetLayerIndex(string layerName) { return 0; }
        public string GetLayerName(int layerIndex) { return "Base Layer"; }
        /// <summary>
        /// Every bone maps to the animator's own transform here; Unity returns that bone's
        /// transform, or null when the avatar is not humanoid.
        /// </summary>
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) { return transform; }
        public void SetLookAtPosition(Vector3 lookAtPosition) { }
        public void SetLookAtWeight(float weight) { }
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight = 0f, float eyesWeight = 0f, float clampWeight = 0.5f) { }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
        public void Rebind() { m_States.Clear(); m_Played.Clear(); }
        /// <summary>Disabled (or its object deactivated), an animator goes back to its default state unless told to keep it.</summary>
        internal override void InternalEnabled(bool on) { if (!on && !keepAnimatorControllerStateOnDisable) Rebind(); }
        public void Update(float deltaTime) { }
        public void StopPlayback() { }
        public void StartPlayback() { }
        public T GetBehaviour<T>() where T : StateMachineBehaviour { return null; }
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour { return new T[0]; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend, Additive }

    public sealed class AnimationClip : Object
    {
        readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
        public float length { get; set; }
        public float frameRate { get; set; } = 30f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
        public bool isLooping { get { return wrapMode == WrapMode.Loop; } }
        public AnimationEvent[] events { get { return m_Events.ToArray(); } set { m_Events.Clear(); m_Events.AddRange(value); } }
        public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); }
        public void SampleAnimation(GameObject go, float time) { }
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { }
    }
    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public float time { get; set; }
        public AnimatorStateInfo animatorStateInfo { get; set; }
        public AnimatorClipInfo animatorClipInfo { get; set; }
        public AnimationState animationState { get; set; }
    }
    public sealed class AnimationState
    {
        public string name { get; set; }
        public AnimationClip clip { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float time { get; set; }
        public float normalizedTime { get; set; }
        public float speed { get; set; } = 1f;
        public float normalizedSpeed { get; set; } = 1f;
        public float length { get { return clip != null ? clip.length : 0f; } }
        public int layer { get; set; }
        public AnimationBlendMode blendMode { get; set; }
    }
    /// <summary>The legacy Animation component: keeps its clips and the one it was told to play; plays nothing.</summary>
    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }
        public bool isPlaying { get { return false; } }
        public AnimationState this[string name] { get { return State(name); } }
        AnimationState State(string name)
        {
            if (name == null) return null;
            if (!m_States.TryGetValue(name, out var s)) m_States[name] = s = new AnimationState { name = name, clip = clip != null && clip.name == name ? clip : null };
            return s;
        }
        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(PlayMode mode) { return Play(); }
        /// <summary>
        /// Returns true even when no clip exists under that name; Unity returns false when the
        /// animation cannot be played.
        /// </summary>
        public bool Play(string animation) { State(animation).normalizedTime = 1f; return true; }
        public bool Play(string animation, PlayMode mode) { return Play(animation); }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
        public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) { Play(animation); return State(animation); }
        public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f) { }
        public void Stop() { }
        public void Stop(string name) { }
        public void Rewind() { }
        public void Rewind(string name) { }
        public void Sample() { }
        public bool IsPlaying(string name) { return false; }
        public void AddClip(AnimationClip clip, string newName) { State(newName).clip = clip; }
        public void RemoveClip(string clipName) { m_States.Remove(clipName); }
        public int GetClipCount() { return m_States.Count; }
        public AnimationClip GetClip(string name) { return m_States.TryGetValue(name, out var s) ? s.clip : null; }
        public IEnumerator GetEnumerator() { return m_States.Values.ToList().GetEnumerator(); }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }
    /// <summary>Evaluates its keys with Hermite interpolation, as curves do.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve() { keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }
        public WrapMode preWrapMode { get; set; }
        public WrapMode postWrapMode { get; set; }
        public int length { get { return keys.Length; } }
        public Keyframe this[int index] { get { return keys[index]; } }
        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
        /// <summary>
        /// A key whose time is already in use is added as a duplicate here; Unity refuses it and
        /// returns -1.
        /// </summary>
        public int AddKey(Keyframe key)
        {
            var l = keys.ToList(); l.Add(key); keys = l.OrderBy(k => k.time).ToArray();
            return Array.IndexOf(keys, key);
        }
        public void MoveKey(int index, Keyframe key) { keys[index] = key; keys = keys.OrderBy(k => k.time).ToArray(); }
        public void RemoveKey(int index) { var l = keys.ToList(); l.RemoveAt(index); keys = l.ToArray(); }
        /// <summary>
        /// preWrapMode and postWrapMode are ignored, so outside the keys the end values hold; Unity
        /// loops or ping-pongs when those modes are set.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            var last = keys[keys.Length - 1];
            if (time >= last.time) return last.value;
            for (int i = 1; i < keys.Length; i++)
            {
                var a = keys[i - 1]; var b = keys[i];
                if (time > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0f) return b.value;
                float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
                float m0 = a.outTangent * dt, m1 = b.inTangent * dt;
                return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * m0 + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * m1;
            }
            return last.value;
        }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float s = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, s), new Keyframe(timeEnd, valueEnd, s, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) { return Linear(timeStart, value, timeEnd, value); }
    }
}
