using System.Collections.Generic;
using UnityEngine;

namespace Calberix.battle
{
    /// <summary>
    /// One shake: it grows to its full magnitude over FadeInDuration and dies away over
    /// FadeOutDuration; roughness is how fast it trembles.
    /// </summary>
    public class CameraShakeInstance
    {
        public float Magnitude;
        public float Roughness;
        public float FadeInDuration;
        public float FadeOutDuration;

        private float _Time;
        private float _Seed;

        public CameraShakeInstance(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            Magnitude = magnitude;
            Roughness = roughness;
            FadeInDuration = fadeInTime;
            FadeOutDuration = fadeOutTime;
            _Seed = Random.Range(0f, 1000f);
        }

        public bool IsFinished
        {
            get { return _Time >= FadeInDuration + FadeOutDuration; }
        }

        /// <summary>
        /// How strong the shake is now, from 0 to 1.
        /// </summary>
        public float CurrentFade
        {
            get
            {
                if (_Time < FadeInDuration)
                {
                    return FadeInDuration > 0f ? _Time / FadeInDuration : 1f;
                }
                float outTime = _Time - FadeInDuration;
                if (FadeOutDuration <= 0f || outTime >= FadeOutDuration)
                {
                    return 0f;
                }
                return 1f - outTime / FadeOutDuration;
            }
        }

        /// <summary>
        /// Advances the shake and returns its offset for this frame (each axis between -1 and 1
        /// times the magnitude and the fade).
        /// </summary>
        public Vector3 UpdateShake(float deltaTime)
        {
            _Time += deltaTime;
            float t = _Time * Roughness + _Seed;
            Vector3 noise = new Vector3(
                Mathf.PerlinNoise(t, 0f) - 0.5f,
                Mathf.PerlinNoise(0f, t) - 0.5f,
                Mathf.PerlinNoise(t, t) - 0.5f) * 2f;
            return noise * Magnitude * CurrentFade;
        }
    }

    /// <summary>
    /// Shakes the camera it sits on (the battle camera): critical hits and bosses' previews call
    /// ShakeOnce. While shakes run the camera's local position and rotation are offset from the
    /// pose it had when they began, and it returns there when they end.
    /// </summary>
    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;

        /// <summary>How far (units) a shake of magnitude 1 moves the camera on each axis.</summary>
        public Vector3 PositionInfluence = new Vector3(0.15f, 0.15f, 0.15f);
        /// <summary>How far (degrees) a shake of magnitude 1 turns the camera on each axis.</summary>
        public Vector3 RotationInfluence = new Vector3(1f, 1f, 1f);

        private List<CameraShakeInstance> _Shakes = new List<CameraShakeInstance>();
        private Vector3 _RestPosition;
        private Vector3 _RestRotation;

        public int ShakeCount { get { return _Shakes.Count; } }

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            if (_Shakes.Count == 0)
            {
                _RestPosition = transform.localPosition;
                _RestRotation = transform.localEulerAngles;
            }
            CameraShakeInstance shake = new CameraShakeInstance(magnitude, roughness, fadeInTime, fadeOutTime);
            _Shakes.Add(shake);
            return shake;
        }

        void LateUpdate()
        {
            if (_Shakes.Count == 0)
            {
                return;
            }
            Vector3 offset = Vector3.zero;
            for (int i = _Shakes.Count - 1; i >= 0; i--)
            {
                offset += _Shakes[i].UpdateShake(Time.deltaTime);
                if (_Shakes[i].IsFinished)
                {
                    _Shakes.RemoveAt(i);
                }
            }
            if (_Shakes.Count == 0)
            {
                transform.localPosition = _RestPosition;
                transform.localEulerAngles = _RestRotation;
                return;
            }
            transform.localPosition = _RestPosition + Vector3.Scale(offset, PositionInfluence);
            transform.localEulerAngles = _RestRotation + Vector3.Scale(offset, RotationInfluence);
        }
    }
}
