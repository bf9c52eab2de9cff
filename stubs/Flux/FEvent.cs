// Stand-in for the Flux cutscene editor's event base class (Flux namespace). It is not the Flux library.
// An event is a component under an FSequence; the sequence triggers it when its time comes,
// updates it while it lasts and finishes it at its end.
using UnityEngine;

namespace Flux
{
    public class FEvent : MonoBehaviour
    {
        /// <summary>Seconds from the start of the sequence at which the event triggers.</summary>
        public float StartTime;

        /// <summary>Seconds the event lasts; 0 finishes it in the frame it triggers.</summary>
        public float Length;

        /// <summary>The object the event acts on; when not set, the object the event sits on.</summary>
        [SerializeField]
        private Transform _owner;

        private FSequence _sequence;
        private bool _isInit;
        private bool _hasTriggered;
        private bool _hasFinished;

        public Transform Owner
        {
            get { return _owner != null ? _owner : transform; }
            set { _owner = value; }
        }

        public float EndTime
        {
            get { return StartTime + Length; }
        }

        public bool HasTriggered
        {
            get { return _hasTriggered; }
        }

        public bool HasFinished
        {
            get { return _hasFinished; }
        }

        internal void Init(FSequence sequence)
        {
            _sequence = sequence;
            _hasTriggered = false;
            _hasFinished = false;
            if (_isInit)
            {
                return;
            }
            _isInit = true;
            OnInit();
        }

        internal void Trigger(float timeSinceTrigger)
        {
            _hasTriggered = true;
            OnTrigger(timeSinceTrigger);
        }

        internal void UpdateEvent(float timeSinceTrigger)
        {
            OnUpdateEvent(timeSinceTrigger);
        }

        internal void Finish()
        {
            _hasFinished = true;
            OnFinish();
        }

        internal void Rewind()
        {
            _hasTriggered = false;
            _hasFinished = false;
        }

        protected virtual void OnInit()
        {
        }

        protected virtual void OnTrigger(float timeSinceTrigger)
        {
        }

        protected virtual void OnUpdateEvent(float timeSinceTrigger)
        {
        }

        protected virtual void OnFinish()
        {
        }
    }
}
