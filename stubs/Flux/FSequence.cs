// Stand-in for the Flux cutscene editor's sequence (Flux namespace). It is not the Flux library.
// A sequence runs the FEvent components found under it (its own object included, active ones) on the frame loop:
// each triggers when the sequence time reaches its StartTime, is updated while it lasts and is finished
// at its end. The sequence ends when its last event has finished.
using System.Collections.Generic;
using UnityEngine;

namespace Flux
{
    public class FSequence : MonoBehaviour
    {
        private List<FEvent> _events = new List<FEvent>();
        private bool _isInit;
        private bool _isPlaying;
        private bool _isPaused;
        private bool _isFinished;
        private float _currentTime;

        /// <summary>True while the sequence advances; false when paused, stopped or finished.</summary>
        public bool IsPlaying
        {
            get { return _isPlaying && !_isPaused; }
        }

        public bool IsPaused
        {
            get { return _isPaused; }
        }

        public bool IsFinished
        {
            get { return _isFinished; }
        }

        /// <summary>Collects the events and lets each one prepare itself.</summary>
        public void Init()
        {
            _events = new List<FEvent>(CollectEvents());
            _events.Sort((a, b) => a.StartTime.CompareTo(b.StartTime));
            foreach (FEvent e in _events)
            {
                e.Init(this);
            }
            _isInit = true;
        }

        /// <summary>Plays from the start.</summary>
        public void Play()
        {
            if (!_isInit)
            {
                Init();
            }
            else
            {
                foreach (FEvent e in _events)
                {
                    if (e)
                    {
                        e.Rewind();
                    }
                }
            }
            _currentTime = 0f;
            _isPlaying = true;
            _isPaused = false;
            _isFinished = false;
            Advance(0f);
        }

        public void Pause()
        {
            if (_isPlaying)
            {
                _isPaused = true;
            }
        }

        public void Resume()
        {
            if (_isPlaying)
            {
                _isPaused = false;
            }
        }

        void Update()
        {
            if (!IsPlaying)
            {
                return;
            }
            Advance(Time.deltaTime);
        }

        private void Advance(float deltaTime)
        {
            _currentTime += deltaTime;

            for (int i = 0; i < _events.Count; i++)
            {
                FEvent e = _events[i];
                if (!e || e.HasFinished)
                {
                    continue;
                }
                if (e.StartTime > _currentTime)
                {
                    break;
                }

                float sinceTrigger = _currentTime - e.StartTime;
                if (!e.HasTriggered)
                {
                    e.Trigger(sinceTrigger);
                }
                else if (_currentTime < e.EndTime)
                {
                    e.UpdateEvent(sinceTrigger);
                }

                // An event may pause, stop or destroy the sequence; the rest waits.
                if (!this || !IsPlaying)
                {
                    return;
                }

                if (e && _currentTime >= e.EndTime)
                {
                    e.Finish();
                    if (!this || !IsPlaying)
                    {
                        return;
                    }
                }
            }

            foreach (FEvent e in _events)
            {
                if (e && !e.HasFinished)
                {
                    return;
                }
            }
            _isPlaying = false;
            _isFinished = true;
        }

        private FEvent[] CollectEvents()
        {
            return GetComponentsInChildren<FEvent>();
        }
    }
}
