/*
 * Drives one fog-of-war vision aperture for a unit and tracks the objects it sees. Radius and
 * position are pushed into properties of WarInfo.WarVisionController.FogOfWar whose names come
 * from VisionType and ApertureID. A trigger sphere with the same radius collects HideableByFog
 * objects and calls Seen or Unseen on them. InitVision runs once ApertureID is known, and
 * UpdateVision then keeps the position current, every frame while FogUpdating is set.
 * DisableVision releases all seen objects and writes a radius of -1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Calberix.War
{
    public class WarCharacterVisionHandler : MonoBehaviour
    {
        public SphereCollider VisionCollider;
        /// <summary>
        /// When true, Update pushes the position every frame.
        /// </summary>
        public bool FogUpdating;

        public float VisionRadius;
        public VisionCategory VisionType;
        /// <summary>
        /// InitialVision acts only when this is -1. For the Player and ObjectiveMarker types it
        /// picks the property name, so 2 gives _Player2_Fog.
        /// </summary>
        public int ApertureID;

        /// <summary>
        /// Only read for the third vision category, whose position is copied from this transform in
        /// UpdateVision.
        /// </summary>
        [HideInInspector]
        public Transform UnfoggerFollow;

        /// <summary>
        /// Objects currently inside VisionCollider, kept free of duplicates by the trigger
        /// callbacks.
        /// </summary>
        private List<HideableByFog> SeenObjects = new List<HideableByFog>();

        private void OnEnable()
        {
            StartCoroutine(InitialVision());
        }

        /// <summary>
        /// Waits until WarInfo.WarDataComplete() is true so the start-vision values are written
        /// once war data is complete; any other ApertureID exits at once.
        /// </summary>
        IEnumerator InitialVision()
        {   
            //For arrival vision only, as other visions get initialized later
            if (ApertureID == -1)
            {
                yield return new WaitUntil(() => WarInfo.WarDataComplete());

                // Every fog position written here uses the transform position with z shifted by
                // -2.3 and w set to 1.
                WarInfo.WarVisionController.FogOfWar.SetVector("_StartVisionPos", new Vector4(transform.position.x, transform.position.y, transform.position.z - 2.3f, 1f));
                WarInfo.WarVisionController.FogOfWar.SetFloat("_StartVisionFog", VisionRadius);
            }
        }

        /// <summary>
        /// Same writes as InitialVision, done at once and for any ApertureID.
        /// </summary>
        public void UnfogInitialVision()
        {
            WarInfo.WarVisionController.FogOfWar.SetVector("_StartVisionPos", new Vector4(transform.position.x, transform.position.y, transform.position.z - 2.3f, 1f));
            WarInfo.WarVisionController.FogOfWar.SetFloat("_StartVisionFog", VisionRadius);
        }

        /// <summary>
        /// Keeps the stored radius and the trigger sphere equal; the fog radius itself is written
        /// only by InitVision.
        /// </summary>
        public void SetRadius(float visionRadius)
        {
            VisionRadius = visionRadius;
            VisionCollider.radius = visionRadius;
        }

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
        }

        /// <summary>
        /// Uses the current VisionRadius. EnableVision re-sends Seen to already listed objects
        /// before the fog radius is written.
        /// </summary>
        public void InitVision(int _ApertureID)
        {
            ApertureID = _ApertureID;

            VisionCollider.radius = VisionRadius;
            EnableVision();

            if (VisionType == VisionCategory.Player)
            {
                WarInfo.WarVisionController.FogOfWar.SetFloat("_Player" + ApertureID + "_Fog", VisionRadius);
            }
            else if (VisionType == VisionCategory.ObjectiveMarker)
            {
                WarInfo.WarVisionController.FogOfWar.SetFloat("_Special" + ApertureID + "_Fog", VisionRadius);
            }
            else
            {
                WarInfo.WarVisionController.FogOfWar.SetFloat("_Arrival_Fog", VisionRadius);
            }
        }

        /// <summary>
        /// Same as the other overload, with the radius first set through SetRadius.
        /// </summary>
        public void InitVision(int _ApertureID, float radius)
        {
            ApertureID = _ApertureID;

            SetRadius(radius);
            EnableVision();

            if (VisionType == VisionCategory.Player)
            {
                WarInfo.WarVisionController.FogOfWar.SetFloat("_Player" + ApertureID + "_Fog", VisionRadius);
            }
            else if (VisionType == VisionCategory.ObjectiveMarker)
            {
                WarInfo.WarVisionController.FogOfWar.SetFloat("_Special" + ApertureID + "_Fog", VisionRadius);
            }
            else
            {
                WarInfo.WarVisionController.FogOfWar.SetFloat("_Arrival_Fog", VisionRadius);
            }
        }

        /// <summary>
        /// Update the Aperture position of the character so that the UnfogUpdater can be synchronous
        /// </summary>
        public void UpdateVision()
        {
            if (VisionType == VisionCategory.Player)
            {
                WarInfo.WarVisionController.FogOfWar.SetVector("_Player" + ApertureID + "_Pos", new Vector4(transform.position.x, transform.position.y, transform.position.z - 2.3f, 1f));
            }
            else if (VisionType == VisionCategory.ObjectiveMarker)
            {
                WarInfo.WarVisionController.FogOfWar.SetVector("_Special" + ApertureID + "_Pos", new Vector4(transform.position.x, transform.position.y, transform.position.z - 2.3f, 1f));
            }
            else
            {
                // The arrival aperture can follow another transform, moving this object before its
                // position is sent.
                if (UnfoggerFollow != null)
                {
                    transform.position = UnfoggerFollow.position;
                }
                WarInfo.WarVisionController.FogOfWar.SetVector("_Arrival_Pos", new Vector4(transform.position.x, transform.position.y, transform.position.z - 2.3f, 1f));
            }
        }

        public void EnableVision()
        {
            for (int i = 0; i < SeenObjects.Count; i++)
            {
                SeenObjects[i].Seen(this);
            }
        }

        /// <summary>
        /// Calls Unseen on every listed object and empties the list; the -1 radius is written only
        /// once war data is complete.
        /// </summary>
        public void DisableVision()
        {
            for (int i = 0; i < SeenObjects.Count; i++)
            {
                SeenObjects[i].Unseen(this);
            }

            SeenObjects.Clear();

            if (WarInfo.WarDataComplete())
            {
                if (VisionType == VisionCategory.Player)
                {
                    WarInfo.WarVisionController.FogOfWar.SetFloat("_Player" + ApertureID + "_Fog", -1);
                }
                else if (VisionType == VisionCategory.ObjectiveMarker)
                {
                    WarInfo.WarVisionController.FogOfWar.SetFloat("_Special" + ApertureID + "_Fog", -1);
                }
                else
                {
                    WarInfo.WarVisionController.FogOfWar.SetFloat("_Arrival_Fog", -1);
                }
            }
        }

        private void Update()
        {
            if (FogUpdating)
                UpdateVision();
        }

        private void OnTriggerEnter(Collider otherCollider)
        {
            HideableByFog otherObject = otherCollider.GetComponent<HideableByFog>();

            if (otherObject != null)
            {
                if (!SeenObjects.Contains(otherObject))
                {
                    SeenObjects.Add(otherObject);
                }

                // Seen is called on every enter, even when the object is already listed.
                otherObject.Seen(this);
            }
        }

        private void OnTriggerExit(Collider otherCollider)
        {
            HideableByFog otherObject = otherCollider.GetComponent<HideableByFog>();

            if (otherObject != null)
            {
                if (SeenObjects.Contains(otherObject))
                {
                    SeenObjects.Remove(otherObject);
                }

                // Unseen is called even when the object was not listed, for example after
                // DisableVision cleared the list.
                otherObject.Unseen(this);
            }
        }
    }
}
