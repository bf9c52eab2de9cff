/*
 * Tracks which vision handlers currently see this object and moves it between a visible layer and
 * InvisibleWarObject. Layers change only on transitions: the first viewer switches to Grid for
 * WarGrid-tagged objects, or to OtherWarObject for WarConnection-tagged or untagged ones, and
 * losing the last viewer switches back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Calberix.War {
    /// <summary>
    /// Is part of the functions of WarCharacterVisionHandler needed for
    /// calculating the visibility of Grid Objects
    /// </summary>
    public class HideableByFog : MonoBehaviour
    {
        public List<WarCharacterVisionHandler> seeThis;

        /// <summary>
        /// Empties the viewer list without touching the layer, so after re-enabling, the object
        /// starts with no viewers.
        /// </summary>
        private void OnDisable()
        {
            seeThis.Clear();
        }

        // Start is called before the first frame update
        void Start()
        {
            seeThis = new List<WarCharacterVisionHandler>();
        }

        public void InitVisibility()
        {
            if (seeThis.Count == 0)
                CalberixUtility.SetLayer(gameObject, LayerMask.NameToLayer("InvisibleWarObject"));
        }

        public void Seen(WarCharacterVisionHandler wcv)
        {
            // Repeated Seen calls from the same handler are ignored, so one Unseen is enough to
            // remove it.
            if (!seeThis.Contains(wcv))
            {
                if (seeThis.Count == 0)
                {
                    // Objects with any other tag keep their layer, but the viewer is still
                    // recorded.
                    if (this.gameObject.tag == "WarGrid")
                        CalberixUtility.SetLayer(gameObject, LayerMask.NameToLayer("Grid"));
                    else if (gameObject.tag == "WarConnection" || gameObject.tag == "Untagged")
                        CalberixUtility.SetLayer(gameObject, LayerMask.NameToLayer("OtherWarObject"));
                }
                seeThis.Add(wcv);
            }
        }

        public void Unseen(WarCharacterVisionHandler wcv)
        {
            if (seeThis.Contains(wcv))
            {
                seeThis.Remove(wcv);
                if (seeThis.Count == 0)
                {
                    CalberixUtility.SetLayer(gameObject, LayerMask.NameToLayer("InvisibleWarObject"));
                }
            }
        }
    }
}
