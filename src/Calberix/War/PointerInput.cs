/*
 * Drives the war map pointer and its camera rig. It listens on EventManager for events that switch
 * input, pointer, targeting floor, shadow pawn, free-roam mode and character info, and for camera
 * targets. While input is inactive, Update eases the rig each frame toward either a focused
 * Transform or a one-off world point, holding it at height 0. In free-roam mode the rig's collider
 * is enabled, and trigger contacts with ISelectable objects update the selected character.
 * ChangeInfo then turns that selection into ally or enemy panel calls on
 * WarInfo.CharacterPanelController.
 */
namespace Calberix.War
{
    #region Using Directives

    using System;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using DG.Tweening;
    using System.Collections.Generic;

    #endregion

    public class PointerInput : MonoBehaviour
    {
        #region Public Member

        public GameObject Pointer;
        public GameObject ShadowPawn;
        public GameObject ShadowPawnHelper;
        /// <summary>
        /// Pooled mesh copies currently shown under ShadowPawnHelper; they go back to the pool only
        /// when SetPawnActive gets a null pawn.
        /// </summary>
        private List<GameObject> ActiveShadowPawnParts;
        public GameObject TargetFloor;
        public GameObject NormalFloor;

        [SerializeField]
        private bool _IsActive;
        /// <summary>
        /// Camera follow target. MoveOnce clears it and switches to following _NonObjectTarget
        /// instead.
        /// </summary>
        [SerializeField]
        private Transform _FocusedTarget;
        /// <summary>
        /// True while the camera heads for _NonObjectTarget; ChangeFocus resets it, so the two
        /// targets never apply together.
        /// </summary>
        private bool shootNonObject;
        private Vector3 _NonObjectTarget;

        #endregion

        #region Private Member

        RetrieveableInfo CurrentSelectedInfo;
        private ObjectFinder _ObjectFinder;

        private bool FreeRoam;


        [SerializeField]
        private bool _GridInfoActive;
        [SerializeField]
        private bool _CharacterInfoActive;

        #endregion

        #region Public Fields

        /// <summary>
        /// Lerp speed: the rig covers deltaTime * 5 of the remaining distance each frame, about 8%
        /// at 60 fps, so it slows as it nears the target.
        /// </summary>
        public float InputSpeedModifier = 5f;

        #endregion

        #region Init Method

        private void Awake()
        {
            ActiveShadowPawnParts = new List<GameObject>();
            _ObjectFinder = new ObjectFinder();

            FreeRoam = false;

            // Listeners are added in Awake and removed in OnDestroy, so they stay registered while
            // the object is disabled.
            EnableEvent();
        }

        private void OnDestroy()
        {
            DisableEvent();
        }

        #endregion

        #region Event Method

        private void EnableEvent()
        {
            // Skipped when no EventManager exists; since only Awake calls this, the component then
            // never receives these events.
            if (EventManager.Instance)
            {
                EventManager.Instance.AddListener<SetPointerActive>(SetActivePointer);
                EventManager.Instance.AddListener<SetPointerMode>(SetPointerMode);
                EventManager.Instance.AddListener<ChangeCameraFocus>(ChangeFocus);
                EventManager.Instance.AddListener<SetInfoActive>(SetActiveInfo);
                EventManager.Instance.AddListener<TempMoveCamera>(MoveOnce);
            }
        }

        private void DisableEvent()
        {
            if (EventManager.Instance)
            {
                EventManager.Instance.RemoveListener<SetPointerActive>(SetActivePointer);
                EventManager.Instance.RemoveListener<SetPointerMode>(SetPointerMode);
                EventManager.Instance.RemoveListener<ChangeCameraFocus>(ChangeFocus);
                EventManager.Instance.RemoveListener<SetInfoActive>(SetActiveInfo);
                EventManager.Instance.RemoveListener<TempMoveCamera>(MoveOnce);
            }
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Camera movement runs only while input is inactive; with input active, Update leaves the
        /// position alone. A focused Transform takes priority over the one-off point.
        /// </summary>
        private void Update()
        {
            if (!_IsActive)
            {
                if (_FocusedTarget != null)
                {
                    MoveToFocus(_FocusedTarget);
                }
                else
                {
                    if (shootNonObject)
                    {
                        MoveToNonTarget(_NonObjectTarget);
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Fires only while the collider is enabled, which SetPointerFreeMode ties to free-roam
        /// mode. A character is copied only when non-null, so touching an object without one keeps
        /// the previous character selected.
        /// </summary>
        private void OnTriggerEnter(Collider c)
        {
            ISelectable selectable = c.GetComponent<ISelectable>();
            if (selectable != null)
            {
                RetrieveableInfo newInfo = selectable.RetrieveInfo();

                if (newInfo.Character != null)
                {
                    CurrentSelectedInfo.Character = newInfo.Character;
                }

                ChangeInfo();
            }
        }

        private void OnTriggerExit(Collider c)
        {
            // With nothing selected, leaving any collider has no effect.
            if (CurrentSelectedInfo.Character == null && CurrentSelectedInfo.Grid == null)
            {
                return;
            }

            // Reacts only when the collider left is the selected character's or grid's, and then
            // clears only the character.
            if ((CurrentSelectedInfo.Character != null && CurrentSelectedInfo.Character.transform == c.transform) ||
                (CurrentSelectedInfo.Grid != null && CurrentSelectedInfo.Grid.transform == c.transform))
            {
                ISelectable selectable = c.GetComponent<ISelectable>();

                if (selectable.RetrieveInfo().Character != null)
                {
                    CurrentSelectedInfo.Character = null;
                }

                ChangeInfo();
            }
        }

        #region Camera Method

        private void SearchNearbyFocuseable()
        {
            _FocusedTarget = _ObjectFinder.FindNearestObject(transform, "War Object");
        }

        private void ChangeFocus(ChangeCameraFocus newFocus)
        {
            shootNonObject = false;
            _FocusedTarget = newFocus == null ? null : newFocus.NewFocus;
        }

        private void MoveToFocus(Transform focusedObject)
        {
            if (focusedObject != null)
            {
                Vector3 result = Vector3.Lerp(transform.position, focusedObject.position, Time.deltaTime * InputSpeedModifier);
                // The height is forced to 0 so the rig stays on the ground plane whatever the
                // target's height.
                transform.position = new Vector3(result.x, 0f, result.z);
            }
        }

        private void MoveOnce(TempMoveCamera targetPosition)
        {
            shootNonObject = true;
            _FocusedTarget = null;
            _NonObjectTarget = targetPosition.TargetPosition;
        }

        private void MoveToNonTarget(Vector3 target)
        {
            Vector3 result = Vector3.Lerp(transform.position, target, Time.deltaTime * InputSpeedModifier);
            transform.position = new Vector3(result.x, 0f, result.z);
        }

        #endregion
        #region Pointer Method

        private void SetInputActive(bool active)
        {
            _IsActive = active;
        }

        private void SetPointerActive(bool active)
        {
            Pointer.SetActive(active);
        }

        private void SetTargetingActive(bool active)
        {
            TargetFloor.SetActive(active);
            NormalFloor.SetActive(!active);
        }

        /// <summary>
        /// With a pawn, spawns a pooled copy of each of its MeshFilters at that filter's world
        /// pose, reusing its mesh and taking its lossy scale as local scale. With null, returns
        /// every spawned part to the pool and empties the list. Calls with a pawn add to the
        /// existing parts without clearing them.
        /// </summary>
        private void SetPawnActive(GameObject Pawn)
        {
            if (Pawn != null)
            {
                var resultPawn = Pawn.GetComponentsInChildren<MeshFilter>();
                // The helper sits on the pawn while parts spawn, then returns to its local origin,
                // carrying along any parts parented to it.
                ShadowPawnHelper.transform.position = Pawn.transform.position;

                for (int i = 0; i < resultPawn.Length; i++)
                {
                    GameObject shadowPawnPart = BattlePoolingSystem.Instance.InstantiateAPS("ShadowPawnPart", resultPawn[i].transform.position, resultPawn[i].transform.rotation, ShadowPawnHelper);
                    shadowPawnPart.GetComponent<MeshFilter>().mesh = resultPawn[i].mesh;
                    shadowPawnPart.transform.localScale = resultPawn[i].transform.lossyScale;
                    ActiveShadowPawnParts.Add(shadowPawnPart);
                }

                ShadowPawnHelper.transform.localPosition = Vector3.zero;
            }
            else
            {
                for (int i = 0; i < ActiveShadowPawnParts.Count; i++)
                {
                    BattlePoolingSystem.DestroyAPS(ActiveShadowPawnParts[i]);
                }

                ActiveShadowPawnParts.Clear();
            }
        }

        private void SetPointerMode(SetPointerMode e)
        {
            SetPointerFreeMode(e.IsFreeRoam);
        }

        #endregion
        #region Modes
        /// <summary>
        /// Applies the four settings from one event in order: input, pointer, targeting floor,
        /// shadow pawn.
        /// </summary>
        private void SetActivePointer(SetPointerActive e)
        {
            SetInputActive(e.InputActive);
            SetPointerActive(e.PointerActive);
            SetTargetingActive(e.TargetActive);
            SetPawnActive(e.ShadowPawn);
        }

        /// <summary>
        /// Sets the info flag before ChangeInfo so the refresh uses the new state.
        /// </summary>
        private void SetActiveInfo(SetInfoActive e)
        {
            SetActiveCharacterInfo(e.CharacterInfoActive);
            ChangeInfo(e.AutomaticChangeValue);
        }

        /// <summary>
        /// Turning the collider off outside free roam stops the trigger callbacks from changing the
        /// selection.
        /// </summary>
        private void SetPointerFreeMode(bool _FreeRoam)
        {
            FreeRoam = _FreeRoam;

            GetComponent<Collider>().enabled = FreeRoam;
        }

        private void SetActiveCharacterInfo(bool active)
        {
            _CharacterInfoActive = active;
        }

        #endregion
        #region Info

        /// <summary>
        /// With character info on, an Ally gets the ally panel and any other faction gets the enemy
        /// panel (shown as Enemy1), and the other panel is hidden; with no character, both are
        /// hidden. With info off, the panels are hidden only when changeValue is true.
        /// </summary>
        public void ChangeInfo(bool changeValue = false)
        {
            if (_CharacterInfoActive)
            {
                if (CurrentSelectedInfo.Character != null)
                {
                    if (CurrentSelectedInfo.Character.FactionType == WarFaction.Ally)
                    {
                        WarInfo.CharacterPanelController.UpdatePanel(0, CurrentSelectedInfo.Character);
                        WarInfo.CharacterPanelController.ShowPanel(WarFaction.Ally);
                        WarInfo.CharacterPanelController.HideEnemyPanel();
                    }
                    else
                    {
                        WarInfo.CharacterPanelController.UpdateEnemyPanel(0, CurrentSelectedInfo.Character);
                        WarInfo.CharacterPanelController.ShowPanel(WarFaction.Enemy1);
                        WarInfo.CharacterPanelController.HideAllyPanel();
                    }
                }
                else
                {
                    WarInfo.CharacterPanelController.HideAllyPanel();
                    WarInfo.CharacterPanelController.HideEnemyPanel();
                }
            }
            else
            {
                if (changeValue)
                {
                    WarInfo.CharacterPanelController.HideAllyPanel();
                    WarInfo.CharacterPanelController.HideEnemyPanel();
                }
            }
        }
        #endregion
        #endregion
    }
}
