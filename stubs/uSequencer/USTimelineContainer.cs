// Stand-in for uSequencer's timeline container (WellFired namespace). It is not the uSequencer library.
// A container sits under a USSequencer and names the object that the events below it act on.
using UnityEngine;

namespace WellFired
{
    public class USTimelineContainer : MonoBehaviour
    {
        [SerializeField]
        private Transform affectedObject;

        /// <summary>Scene path of the affected object, used to find it when it is not set.</summary>
        public string AffectedObjectPath;

        public Transform AffectedObject
        {
            get
            {
                if (affectedObject == null && !string.IsNullOrEmpty(AffectedObjectPath))
                {
                    GameObject found = GameObject.Find(AffectedObjectPath);
                    if (found != null)
                    {
                        affectedObject = found.transform;
                    }
                }
                return affectedObject;
            }
            set
            {
                affectedObject = value;
            }
        }
    }
}
