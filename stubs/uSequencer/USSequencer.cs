// Stand-in for uSequencer's sequence player (WellFired namespace). It is not the uSequencer library.
// Played, it runs on the frame loop: each USEventBase under it fires once when the running time reaches
// its FireTime and is processed while it lasts. Playback ends at Duration (when not set, at the end of
// the last event).
using System.Collections.Generic;
using UnityEngine;

namespace WellFired
{
    public class USSequencer : MonoBehaviour
    {
        /// <summary>Length of the sequence in seconds; 0 means up to the end of its last event.</summary>
        public float Duration;

        private List<USEventBase> _events = new List<USEventBase>();
        private HashSet<USEventBase> _fired = new HashSet<USEventBase>();
        private bool _isPlaying;
        private float _runningTime;

        public void Play()
        {
            if (!_isPlaying)
            {
                _events = new List<USEventBase>(GetComponentsInChildren<USEventBase>());
                _events.Sort((a, b) => a.FireTime.CompareTo(b.FireTime));
                _fired = new HashSet<USEventBase>();
                _runningTime = 0f;
            }
            _isPlaying = true;
            Advance(0f);
        }

        /// <summary>Stops and goes back to the start.</summary>
        public void Stop()
        {
            _isPlaying = false;
            _runningTime = 0f;
            _fired = new HashSet<USEventBase>();
        }

        void Update()
        {
            if (_isPlaying)
            {
                Advance(Time.deltaTime);
            }
        }

        private float EndTime()
        {
            if (Duration > 0f)
            {
                return Duration;
            }
            float end = 0f;
            foreach (USEventBase e in _events)
            {
                if (e)
                {
                    end = Mathf.Max(end, e.FireTime + e.Duration);
                }
            }
            return end;
        }

        private void Advance(float deltaTime)
        {
            _runningTime += deltaTime;

            foreach (USEventBase e in _events.ToArray())
            {
                if (!e || e.FireTime > _runningTime)
                {
                    continue;
                }
                if (_fired.Add(e))
                {
                    e.FireEvent();
                }
                else if (_runningTime <= e.FireTime + e.Duration)
                {
                    e.ProcessEvent(_runningTime - e.FireTime);
                }

                // An event may stop or destroy the sequence; the rest does not run.
                if (!this || !_isPlaying)
                {
                    return;
                }
            }

            if (_runningTime >= EndTime())
            {
                _isPlaying = false;
            }
        }
    }
}
