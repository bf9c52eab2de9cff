/*
 * Moves war characters between grid tiles, and registers itself in WarInfo.MovementController
 * while enabled so other code can reach it there. Each move first asks the target Grid to take the
 * character, then picks a world position and animates the transform with DOTween. The tweened
 * moves other than the knockback end in DoneMove, which runs whatever MoveDoneEvent currently
 * holds, while instant variants set the position directly and skip that callback. Rotation helpers
 * turn a character's Rigidbody child to face a neighbouring grid direction, keeping only the yaw.
 */
namespace Calberix.War
{
    using UnityEngine;
    using DG.Tweening;

    public class MovementController : MonoBehaviour
    {
        #region Public Members

        public delegate void MoveDone();
        /// <summary>
        /// A single shared callback, not a list of handlers: MoveCharacterForEvent overwrites it,
        /// and it stays set for later moves until something replaces it.
        /// </summary>
        public MoveDone MoveDoneEvent;

        private WarCharacter movingFogCharacter;

        private void OnEnable()
        {
            WarInfo.MovementController = this;
        }

        private void OnDisable()
        {
            WarInfo.MovementController = null;
        }

        #endregion Public Members

        #region Public Method

        /// <summary>
        /// When the grid accepts the character, the target is its new CurrentGrid location at the
        /// current height; otherwise the grid's own position is used. An invisible character
        /// entering fog moves in 0.01 s, any move in fast mode or by a non-Ally takes 0.3 s, and an
        /// Ally move takes 0.5 s.
        /// </summary>
        public void MoveCharacterPosition(WarCharacter movedCharacter, Grid grid)
        {
            Vector3 toPosition;
            if (grid.MoveCharacterToThis(movedCharacter, movedCharacter.SeeDirection))
            {
                toPosition = new Vector3(movedCharacter.CurrentGrid.Location.x,
                                                  movedCharacter.transform.position.y,
                                                  movedCharacter.CurrentGrid.Location.z);
            }
            else
            {
                toPosition = grid.transform.position;
            }

            //Very cheap invisible character
            if (!movedCharacter.isVisible() && grid.IsFogged())
            {
                movedCharacter.transform.DOMove(toPosition, 0.01f)
                    .OnComplete(DoneMove);
                return;
            }

            if (WarInfo.StateController.isFasten || movedCharacter.FactionType != WarFaction.Ally)
            {
                movedCharacter.transform.DOMove(toPosition, 0.3f)
                    .OnComplete(DoneMove);
            }
            else
            {
                movedCharacter.transform.DOMove(toPosition, 0.5f)
                    .OnComplete(DoneMove);
            }
        }

        /// <summary>
        /// Focuses the camera on the character, then runs a 1 s move whose completion sets
        /// Dialoguer global boolean 5.
        /// </summary>
        public void MoveCharacterForEvent(string CharacterUniqueID, int GridID)
        {
            WarCharacter movedCharacter = WarInfo.WarParticipant.getWarCharacterFromUniqueID(CharacterUniqueID);

            EventManager.Instance.TriggerEvent(new ChangeCameraFocus(movedCharacter.transform));

            #region Regular Move
            // Replaces any earlier MoveDoneEvent handler, so this one also fires on later moves
            // until it is reassigned.
            MoveDoneEvent = new MoveDone(delegate { Dialoguer.SetGlobalBoolean(5, true); });
            Grid newGrid = WarInfo.GridController.GetGrid(GridID);

            Vector3 toPosition;
            if (newGrid.MoveCharacterToThis(movedCharacter, movedCharacter.SeeDirection))
            {
                toPosition = new Vector3(movedCharacter.CurrentGrid.Location.x,
                                                  movedCharacter.transform.position.y,
                                                  movedCharacter.CurrentGrid.Location.z);
            }
            else
            {
                toPosition = newGrid.transform.position;
            }
            movedCharacter.transform.DOMove(toPosition, 1f)
                .OnComplete(DoneMove);
            #endregion
        }

        /// <summary>
        /// Brings the unit back before looking it up, then places it instantly with the given
        /// facing; no tween runs and MoveDoneEvent is not raised. If the unit or the grid is not
        /// found, only the re-enable happens.
        /// </summary>
        public void ReenableAndMove(WarFaction faction, string CharacterUniqueID, int GridID, WarDirection seeDirection)
        {
            WarInfo.WarParticipant.ReenableUnit(faction, CharacterUniqueID);

            WarCharacter movedCharacter = WarInfo.WarParticipant.getWarCharacterFromUniqueID(CharacterUniqueID);
            Grid newGrid = WarInfo.GridController.GetGrid(GridID);

            if (movedCharacter != null && newGrid != null)
            {
                EventManager.Instance.TriggerEvent(new ChangeCameraFocus(movedCharacter.transform));

                Vector3 toPosition;
                if (newGrid.MoveCharacterToThis(movedCharacter, seeDirection))
                {
                    toPosition = new Vector3(movedCharacter.CurrentGrid.Location.x,
                                                  movedCharacter.transform.position.y,
                                                  movedCharacter.CurrentGrid.Location.z);
                }
                else
                {
                    toPosition = newGrid.transform.position;
                }

                movedCharacter.transform.position = toPosition;
                movedCharacter.SeeDirection = seeDirection;
                WarInfo.MovementController.RotateCharacter(movedCharacter);
            }
        }

        /// <summary>
        /// Uses the CurrentGrid location whatever MoveCharacterToThis returns, and animates in 0.1
        /// s in fast mode or 0.2 s otherwise.
        /// </summary>
        public void FinalizeMovement(WarCharacter movedCharacter, Grid grid)
        {
            grid.MoveCharacterToThis(movedCharacter, movedCharacter.SeeDirection);

            Vector3 toPosition = new Vector3(movedCharacter.CurrentGrid.Location.x,
                                          movedCharacter.transform.position.y,
                                          movedCharacter.CurrentGrid.Location.z);

            if (WarInfo.StateController.isFasten)
            {
                movedCharacter.transform.DOMove(toPosition, 0.1f).OnComplete(DoneMove);
            }
            else
            {
                movedCharacter.transform.DOMove(toPosition, 0.2f).OnComplete(DoneMove);
            }
        }

        /// <summary>
        /// Plays a single 0.5 s jump of height 2 with fog updating on for the unit, and does not
        /// call DoneMove.
        /// </summary>
        public void KnockCharacterBack(WarCharacter movedCharacter, Grid grid)
        {
            // movingFogCharacter holds the latest knocked-back unit; each jump switches
            // FogUpdating off for its own unit when it ends.
            movingFogCharacter = movedCharacter;
            if (movingFogCharacter.VisionHandler != null) movedCharacter.VisionHandler.FogUpdating = true;

            grid.MoveCharacterToThis(movedCharacter, movedCharacter.SeeDirection);

            Vector3 toPosition = new Vector3(movedCharacter.CurrentGrid.Location.x,
                                          movedCharacter.transform.position.y,
                                          movedCharacter.CurrentGrid.Location.z);

            movedCharacter.transform.DOJump(toPosition, 2f, 1, 0.5f)
                .OnComplete(() =>
                {
                    if (movedCharacter.VisionHandler != null) movedCharacter.VisionHandler.FogUpdating = false;
                    // Clears the tracker only if no later knockback has replaced it.
                    if (movingFogCharacter == movedCharacter) movingFogCharacter = null;
                });
        }

        /// <summary>
        /// Registers the character on the local position's parent grid, teleports it to that
        /// Location and refreshes its vision at once.
        /// </summary>
        public void InstantMove(WarCharacter movedCharacter, GridLocalPosition localgrid)
        {
            localgrid.ParentGrid.MoveCharacterToThis(movedCharacter, movedCharacter.SeeDirection);
            Vector3 toPosition = localgrid.Location;
            movedCharacter.transform.position = toPosition;
            movedCharacter.VisionHandler.UpdateVision();
        }

        #endregion Public Method

        #region Private Method

        private void DoneMove()
        {
            if (MoveDoneEvent != null)
            {
                MoveDoneEvent();
            }
        }

        /// <summary>
        /// Snaps to the current grid's x and z at the current height and reapplies the facing,
        /// without changing grid occupancy.
        /// </summary>
        public void MoveCharacterPosition(WarCharacter movedCharacter)
        {
            movedCharacter.transform.position = new Vector3(movedCharacter.CurrentGrid.Location.x,
                                                      movedCharacter.transform.position.y,
                                                      movedCharacter.CurrentGrid.Location.z);
            RotateCharacter(movedCharacter);
        }

        public WarDirection TryRotate(WarDirection sourceDirection, Grid grid, int direction)
        {
            return grid.SearchNearbyDirection(sourceDirection, direction, null);
        }

        public void RotateCharacter(WarCharacter movedCharacter)
        {
            // Turns the first Rigidbody child rather than the root, aiming it at the neighbour of
            // the current grid's parent in SeeDirection.
            RotateObjectToSeeGridNeighbour(movedCharacter.GetComponentInChildren<Rigidbody>().transform, movedCharacter.CurrentGrid.ParentGrid, movedCharacter.SeeDirection);
        }

        public void RotateObjectToSeeGridNeighbour(Transform gameobject, Grid currentGrid, WarDirection direction)
        {
            gameobject.LookAt(currentGrid.GetDirectionPosition(direction));
            // Dropping pitch and roll after LookAt keeps the model upright when the target is
            // higher or lower.
            gameobject.eulerAngles = new Vector3(0f, gameobject.eulerAngles.y, 0f);
        }

        #endregion Private Method


        /// <summary>
        /// Switches fog updating off for the tracked knocked-back unit and forgets it, as the
        /// jump's completion callback does.
        /// </summary>
        private void disableFogUpdate()
        {
            if (movingFogCharacter.VisionHandler != null) movingFogCharacter.VisionHandler.FogUpdating = false;
            movingFogCharacter = null;
        }
    }
}
