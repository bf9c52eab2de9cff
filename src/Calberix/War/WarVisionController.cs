/*
 * Drives fog of war through a shader material with 8 character vision slots, 4 objective marker
 * slots and an arrival value. Characters and markers claim the first free slot in SeeingCharacters
 * or ActiveObjectiveMarkers, and that index goes to their WarCharacterVisionHandler through
 * InitVision. Pooled VisionSphere objects unfog areas on demand. RevealArea spheres are tracked in
 * a list, while one EventUnfogger is reused during events to follow a character or sit on a grid
 * or general. Reveal and Hide move objects between layers, and camera moves are requested by
 * raising ChangeCameraFocus through EventManager.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Calberix.War
{
	public class WarVisionController : MonoBehaviour
	{
		/// <summary>
		/// ResetFogOfWar writes one material property per slot, named by index from 0.
		/// </summary>
		private const int MAX_VISION_SLOT = 8;
		private const int MAX_MARKER_SLOT = 4;

		[SerializeField]
		private MeshRenderer FogOfWarMesh;
		public Material FogOfWar;

		/// <summary>
		/// Objects revealed to the player; an object's layer only changes on its first reveal and
		/// on Hide.
		/// </summary>
		public List<GameObject> AllyVisibleObjects;
		public List<Grid> Enemy1VisibleGrids;
		public List<Grid> Enemy2VisibleGrids;

		public WarCharacterVisionHandler InitialVision;

		[HideInInspector]
		public int gridLayer, visibleLayer, invisibleLayer;

		/// <summary>
		/// Spheres from RevealArea; each is initialised with its position in this list, and
		/// OnDisable returns them to the pool.
		/// </summary>
		private List<WarCharacterVisionHandler> ActiveVisionSpheres;
		public WarCharacterVisionHandler[] ActiveObjectiveMarkers;

		public WarCharacterVisionHandler[] SeeingCharacters;

		public GameObject EventUnfogger;

		/// <summary>
		/// One shared one-second wait between camera pans in LookAtMarkers.
		/// </summary>
		private WaitForSeconds PanningDelay = new WaitForSeconds(1f);

		// Use this for initialization
		private void OnEnable()
		{
			WarInfo.WarVisionController = this;
		}

		/// <summary>
		/// Markers are released and the pooled spheres returned before the fog properties are
		/// reset.
		/// </summary>
		private void OnDisable()
		{
			WarInfo.WarVisionController = null;
			ResetAllMarker();

			if (ActiveVisionSpheres != null) {        
				for (int i = 0; i < ActiveVisionSpheres.Count; i++) {
					BattlePoolingSystem.DestroyAPS(ActiveVisionSpheres[i].gameObject, true);
				}
				ActiveVisionSpheres.Clear();
			}
			ResetFogOfWar();
		}

		void Start()
		{
			//cache the layers that are being used a lot for hit test
			gridLayer = LayerMask.NameToLayer("Grid");
			visibleLayer = LayerMask.NameToLayer("OtherWarObject");
			invisibleLayer = LayerMask.NameToLayer("InvisibleWarObject");
		}

		/// <summary>
		/// Must run before any registration, since it creates the lists and slot arrays. Reading
		/// FogOfWarMesh.material gives this renderer its own material instance, so the SetFloat
		/// calls affect only it.
		/// </summary>
		public void InitAllVision()
		{
			FogOfWar = FogOfWarMesh.material;

			//getcomponentinchildren so it finds the correct vision handler (the one with children)
			InitialVision = GetComponentInChildren<WarCharacterVisionHandler>();
			InitialVision.UnfogInitialVision();

			CameraToGridFocus(InitialVision.transform);

			AllyVisibleObjects = new List<GameObject>();
			Enemy1VisibleGrids = new List<Grid>();
			Enemy2VisibleGrids = new List<Grid>();

			ActiveVisionSpheres = new List<WarCharacterVisionHandler>();

			//	the first time the script runs the fog of war will not generate correctly,
			//	so the vision object is disabled and enabled again
			InitialVision.gameObject.SetActive(false);
			InitialVision.gameObject.SetActive(true);

			ActiveObjectiveMarkers = new WarCharacterVisionHandler[MAX_MARKER_SLOT];
			for (int i = 0; i < MAX_MARKER_SLOT; i++)
			{
				ActiveObjectiveMarkers[i] = null;
			}

			SeeingCharacters = new WarCharacterVisionHandler[MAX_VISION_SLOT];
			for (int i = 0; i < MAX_VISION_SLOT; i++)
			{
				SeeingCharacters[i] = null;
			}

			ResetFogOfWar();
		}

		/// <summary>
		/// Writes -1 to every player slot, marker slot and the arrival property; names are built
		/// from the index, from _Player0_Fog to _Player7_Fog.
		/// </summary>
		private void ResetFogOfWar()
		{

			for (int i = 0; i < MAX_VISION_SLOT; i++)
			{
				FogOfWar.SetFloat("_Player" + i + "_Fog", -1f);
			}
			for (int i = 0; i < MAX_MARKER_SLOT; i++)
			{
				FogOfWar.SetFloat("_Special" + i + "_Fog", -1f);
			}
			FogOfWar.SetFloat("_Arrival_Fog", -1f);
		}

		/// <summary>
		/// Takes the first empty slot. When all 8 are taken, or the character has no
		/// WarCharacterVisionHandler, nothing is registered and no error is raised.
		/// </summary>
		public void RegisterAndInitVisionOfCharacter(WarCharacter wc)
		{
			int i = 0;
			for (; i < MAX_VISION_SLOT && SeeingCharacters[i] != null; i++) ;

			if (i < MAX_VISION_SLOT && SeeingCharacters[i] == null)
			{
				WarCharacterVisionHandler wcvision = wc.GetComponent<WarCharacterVisionHandler>();
				if (wcvision != null)
				{
					SeeingCharacters[i] = wcvision;
					wcvision.InitVision(i);
					wcvision.UpdateVision();
				}
			}
		}

		/// <summary>
		/// Frees the slot indexed by the handler's ApertureID.
		/// </summary>
		public void UnregisterVisionOfCharacter(WarCharacterVisionHandler wcvision)
		{
			wcvision.DisableVision();
			SeeingCharacters[wcvision.ApertureID] = null;
		}

		/// <summary>
		/// Same first-free-slot search over the 4 marker slots; a fifth marker is ignored.
		/// </summary>
		public void RegisterAndInitObjectiveMarker(WarCharacterVisionHandler markerVision)
		{
			int i = 0;
			for (; i < MAX_MARKER_SLOT && ActiveObjectiveMarkers[i] != null; i++) ;

			if (i < MAX_MARKER_SLOT && ActiveObjectiveMarkers[i] == null)
			{
				ActiveObjectiveMarkers[i] = markerVision;
				markerVision.InitVision(i);
				markerVision.UpdateVision();
			}
		}

		/// <summary>
		/// Sets the marker's radius and its particle wire radius to fixed values before disabling
		/// its vision and freeing its slot.
		/// </summary>
		public void UnregisterMarker(WarCharacterVisionHandler wcvision)
		{
			wcvision.SetRadius(3f);
			ParticleSystem visionWire = wcvision.GetComponentInChildren<ParticleSystem>();
			if (visionWire != null)
			{
				var visionWireShape = visionWire.shape;
				visionWireShape.radius = 0.6f;
			}
			wcvision.DisableVision();
			ActiveObjectiveMarkers[wcvision.ApertureID] = null;
		}

		/// <summary>
		/// Unregisters each occupied marker and returns its object to the pool.
		/// </summary>
		private void ResetAllMarker()
		{
			WarCharacterVisionHandler ocvision;
			for (int k = 0; k < ActiveObjectiveMarkers.Length; k++)
			{
				if (ActiveObjectiveMarkers[k] != null)
				{
					ocvision = ActiveObjectiveMarkers[k].GetComponent<WarCharacterVisionHandler>();
					if (ocvision != null)
					{
						UnregisterMarker(ocvision);
						BattlePoolingSystem.DestroyAPS(ocvision.gameObject, true);
					}
				}
			}
		}

		public void RevealArea(Vector3 center, float radius)
		{
			GameObject revealer = PoolingSystem.Instance.InstantiateAPS("VisionSphere", center, Quaternion.identity);
			WarCharacterVisionHandler wcv = revealer.GetComponent<WarCharacterVisionHandler>();
			if (wcv != null)
			{
				//reveal specified area
				wcv.VisionRadius = 6f;
				// The slot index is the list count before adding, so the first sphere uses 0 and
				// the second 1.
				wcv.InitVision(this.ActiveVisionSpheres.Count);
				ActiveVisionSpheres.Add(wcv);
			}
		}

		public void Reveal(GameObject revealedObject)
		{
			// Objects are only added once; the tag picks the layer, and other tags keep their
			// current layer.
			if (!AllyVisibleObjects.Contains(revealedObject))
			{
				AllyVisibleObjects.Add(revealedObject);

				//setup visibility after first reveal
				if (revealedObject.tag == "WarGrid")
				{
					revealedObject.layer = LayerMask.NameToLayer("Grid");
				}
				else if (revealedObject.tag == "WarConnection" || revealedObject.tag == "Untagged")
				{
					revealedObject.layer = LayerMask.NameToLayer("OtherWarObject");
				}
			}
		}

		//Unfogger to follow character around the map during event
		public void AttachUnfoggerToCharacter(WarCharacter attachedCharacter)
		{
			// An existing event unfogger is torn down first, so the old sphere is not left in use.
			if (EventUnfogger != null)
			{
				DetachUnfoggerAndDestroy();
			}
			EventUnfogger = BattlePoolingSystem.Instance.InstantiateAPS("VisionSphere");

			WarCharacterVisionHandler eventVision = EventUnfogger.GetComponent<WarCharacterVisionHandler>();
			eventVision.InitVision(0, 2f);
			eventVision.FogUpdating = true;
			eventVision.UnfoggerFollow = attachedCharacter.transform;
		}

		/// <summary>
		/// Expects an EventUnfogger to exist; it is disabled, set back to radius 2 and returned to
		/// the pool.
		/// </summary>
		public void DetachUnfoggerAndDestroy()
		{
			WarCharacterVisionHandler eventVision = EventUnfogger.GetComponent<WarCharacterVisionHandler>();
			eventVision.FogUpdating = false;
			eventVision.DisableVision();
			eventVision.SetRadius(2f);

			BattlePoolingSystem.DestroyAPS(EventUnfogger);
			EventUnfogger = null;
		}

		/// <summary>
		/// Returns quietly when no grid has this ID. Otherwise it reuses the event unfogger,
		/// changing only its radius, or creates one in slot 0. It then moves the unfogger onto the
		/// grid and focuses the camera there.
		/// </summary>
		public void UnfogGridAndSurrounding(int GridID, float radius)
		{
			Grid fov = WarInfo.GridController.GetGrid(GridID);

			if (fov == null)
			{
				return;
			}

			WarCharacterVisionHandler eventVision;
			if (EventUnfogger == null)
			{
				EventUnfogger = BattlePoolingSystem.Instance.InstantiateAPS("VisionSphere");
				eventVision = EventUnfogger.GetComponent<WarCharacterVisionHandler>();
				eventVision.InitVision(0, radius);
			}
			else
			{
				eventVision = EventUnfogger.GetComponent<WarCharacterVisionHandler>();
				eventVision.SetRadius(radius);
			}
			if (eventVision != null)
			{
				eventVision.FogUpdating = true;

				EventUnfogger.transform.position = fov.transform.position;
				CameraToGridFocus(fov.transform);
			}
		}

		/// <summary>
		/// Same steps as UnfogGridAndSurrounding, centred on the character with this unique ID
		/// instead of a grid.
		/// </summary>
		public void UnfogWarGeneralAndSurrounding(string uniqueID, float radius)
		{
			WarCharacter fov = WarInfo.WarParticipant.getWarCharacterFromUniqueID(uniqueID);

			if (fov == null)
			{
				return;
			}

			WarCharacterVisionHandler eventVision;
			if (EventUnfogger == null)
			{
				EventUnfogger = BattlePoolingSystem.Instance.InstantiateAPS("VisionSphere");
				eventVision = EventUnfogger.GetComponent<WarCharacterVisionHandler>();
				eventVision.InitVision(0, radius);
			}
			else
			{
				eventVision = EventUnfogger.GetComponent<WarCharacterVisionHandler>();
				eventVision.SetRadius(radius);
			}
			if (eventVision != null)
			{
				eventVision.FogUpdating = true;

				EventUnfogger.transform.position = fov.transform.position;
				CameraToGridFocus(fov.transform);
			}
		}

		/// <summary>
		/// Coroutine that pans the camera over each active marker, moving a temporary radius-2
		/// unfogger to it over 0.2 seconds and waiting one second per marker, so three markers take
		/// about three seconds. The IsCameraPanningOver flag is set when done, or at once if the
		/// scenario is missing or has no markers.
		/// </summary>
		public IEnumerator LookAtMarkers(string ScenarioID)
		{
			WarScenario highlightedScenario = WarInfo.ScenarioController.GetScenarioFromID(ScenarioID);

			if (highlightedScenario == null || highlightedScenario.ActiveMarkers == null || highlightedScenario.ActiveMarkers.Count == 0)
			{
				Dialoguer.SetGlobalBoolean((int)(MessageListener.IsCameraPanningOver), true);
				yield break;
			}

			WarCharacterVisionHandler[] markerVisions = new WarCharacterVisionHandler[highlightedScenario.ActiveMarkers.Count];
			// Markers are copied out of the dictionary so the loop works on a fixed snapshot.
			highlightedScenario.ActiveMarkers.Values.CopyTo(markerVisions, 0);

			GameObject visSphere = BattlePoolingSystem.Instance.InstantiateAPS("VisionSphere");
			WarCharacterVisionHandler CameraUnfogger = visSphere.GetComponent<WarCharacterVisionHandler>();
			CameraUnfogger.InitVision(0, 2f);
			CameraUnfogger.FogUpdating = true;

			for (int i = 0; i < markerVisions.Length; i++)
			{
				Transform currentFocus = markerVisions[i].transform;
				CameraToGridFocus(currentFocus);
				visSphere.transform.DOMove(currentFocus.position, 0.2f);
				yield return PanningDelay;
			}
			Dialoguer.SetGlobalBoolean((int)(MessageListener.IsCameraPanningOver), true);
			BattlePoolingSystem.DestroyAPS(visSphere);
			yield return null;
		}

		public void Hide(GameObject hidObject)
		{
			// Only objects currently in AllyVisibleObjects are moved to the invisible layer.
			if (AllyVisibleObjects.Contains(hidObject))
			{
				hidObject.layer = LayerMask.NameToLayer("InvisibleWarObject");
				AllyVisibleObjects.Remove(hidObject);
			}
		}

		/// <summary>
		/// Asks the camera to focus on the given transform
		/// </summary>
		private void CameraToGridFocus(Transform grid)
		{
			EventManager.Instance.TriggerEvent(new ChangeCameraFocus(grid));
		}

		public void SetVisible(bool toVisible)
		{
		}
	}
}
