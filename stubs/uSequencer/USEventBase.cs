// Stand-in for uSequencer's event base class (WellFired namespace). It is not the uSequencer library.
// An event is a component under a USSequencer: the sequencer fires it when its running time reaches
// FireTime and then processes it each frame while it lasts (Duration seconds).
using UnityEngine;

namespace WellFired
{
    public abstract class USEventBase : MonoBehaviour
    {
        /// <summary>Seconds from the start of the sequence at which the event fires.</summary>
        public float FireTime;

        /// <summary>Seconds the event is processed after it fires; 0 for a one-shot event.</summary>
        public float Duration;

        /// <summary>The timeline container above this event, if any.</summary>
        public USTimelineContainer TimelineContainer
        {
            get { return GetComponentInParent<USTimelineContainer>(); }
        }

        /// <summary>The object of this event's timeline container.</summary>
        public GameObject AffectedObject
        {
            get
            {
                USTimelineContainer container = TimelineContainer;
                if (container == null || container.AffectedObject == null)
                {
                    return null;
                }
                return container.AffectedObject.gameObject;
            }
        }

        public abstract void FireEvent();

        /// <summary>Called each frame while the event lasts, with the seconds since it fired.</summary>
        public abstract void ProcessEvent(float runningTime);
    }
}
