/*
 * Lets the character whose turn it is plot a path across the war grid one neighbour connection at
 * a time, then hands that path to the move-animation state. StartState records the starting grid
 * and resets the path. For a player-controlled character, UpdateState turns stick and button input
 * into SelectGrid or SelectGridWithRotation calls; for any other character, a coroutine replays
 * the AI's chosen path through SelectGrid. Both routes end in TryMoveToGrid, which appends to,
 * truncates or shortcuts PassedGrids and keeps _movementCost equal to the sum of their costs;
 * MovePointer then moves the cursor and refreshes the camera, AC readout, fog and panels. On
 * confirm, or when the AI path ends, a copy of PassedGrids goes to CommandMoveAnimationState,
 * because EndState clears the original.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace Calberix.War
{
	public class MoveState : WarState
	{
		/// <summary>
		/// Input latch: cleared after a direction is read and set again only when both axes are
		/// back at zero, so holding the stick moves the cursor one step, not one step per frame.
		/// </summary>
		private bool _AcceptInput;

		private WarCharacter _currentCharacter;

		/// <summary>
		/// Cursor grid, which is the end of the plotted path; it starts as the parent grid of the
		/// character's current grid.
		/// </summary>
		private Grid _currentGrid;

		/// <summary>
		/// Plotted path in walk order; each entry holds the connection used to enter a grid, that
		/// step's cost and whether the step is reachable.
		/// </summary>
		private List<PassedGrid> PassedGrids;

		private List<Grid> AttackableGrids;

		/// <summary>
		/// Neighbours of the cursor grid whose line the character can see to move along, minus
		/// grids already on the path.
		/// </summary>
		private List<GridNeighbor> SurroundingGrids;

		private WaitForSeconds VeryShortWait = new WaitForSeconds(0.2f);

		private WaitForSeconds ShortWait = new WaitForSeconds(0.35f);

		/// <summary>
		/// Sum of MovementCost over PassedGrids; it is compared against the character's AC for step
		/// validity and the remaining-AC readout.
		/// </summary>
		private int _movementCost;

		/// <summary>
		/// Set when the last step overran AC or entered an enemy-blocked grid; while it is set, no
		/// new step is added and SelectGrid steers presses back toward the previous grid.
		/// </summary>
		private bool mustTurn;

		/// <summary>
		/// Copy of Controllable taken at start; it gates panel, card-highlight and fog updates.
		/// </summary>
		private bool characterControllable;

		/// <summary>
		/// Whether the pointer and field info are shown for an uncontrolled character; MovePointer
		/// toggles it as the path enters and leaves grids on the vision layer.
		/// </summary>
		private bool characterVisible;

		[SerializeField]
		private GameObject MoveStateUI;

		[SerializeField]
		private Text ACInfo;

		[SerializeField]
		private WarFieldInfo FieldInfo;

		public override void StartState()
		{
			_AcceptInput = true;
			_currentCharacter = WarInfo.TurnController.PlayedCharacter;
			// A player's own character is always shown; any other character is shown only when
			// isVisible reports it, and that decides whether the pointer attaches to it.
			if (_currentCharacter.Controllable)
			{
				characterVisible = true;
			}
			else
			{
				characterVisible = _currentCharacter.isVisible();
			}
			if (characterVisible)
			{
				EventManager.Instance.TriggerEvent(new SetPointerActive(true, false, _currentCharacter.gameObject));
			}
			else
			{
				EventManager.Instance.TriggerEvent(new SetPointerActive(false, false));
			}
			EventManager.Instance.TriggerEvent(new SetInfoActive(false));
			WarInfo.WarUIController.ActivateTopPanel();
			_currentGrid = _currentCharacter.CurrentGrid.ParentGrid;
			PassedGrids = new List<PassedGrid>();
			AttackableGrids = new List<Grid>();
			// Must run after PassedGrids is created, because UpdateSurroundingGrids reads its
			// count.
			UpdateSurroundingGrids();
			_movementCost = 0;
			mustTurn = false;
			WarInfo.TurnController.UnHighlightCards();
			FieldInfo.InitStatsToCharacter(_currentCharacter);
			// For a character that is not visible, the camera stays where it is and the field-info
			// panel is made transparent.
			if (_currentCharacter.isVisible())
			{
				CameraToGridFocus(_currentCharacter.transform);
				FieldInfo.GetComponent<CanvasGroup>().alpha = 1f;
				FieldInfo.SetFieldName(_currentGrid.GetGridTypeName());
			}
			else
			{
				FieldInfo.GetComponent<CanvasGroup>().alpha = 0f;
			}
			// Air roads are shown only if this character can move hidden; EndState switches the
			// same toggle to CanAttackHidden.
			WarInfo.GridController.GridDrawer.ToggleAirRoadVisibility(_currentCharacter.CanMoveHidden());
			MoveStateUI.SetActive(value: true);
			if (!_currentCharacter.Controllable)
			{
				characterControllable = false;
				// AI characters take no input: the coroutine walks the AI path and ends the state
				// itself, and the AC readout is hidden.
				StartCoroutine(WaitAISetMovement());
				ACInfo.transform.parent.gameObject.SetActive(value: false);
			}
			else
			{
				ACInfo.transform.parent.gameObject.SetActive(value: true);
				characterControllable = true;
				if (characterControllable)
				{
					WarInfo.TurnController.UnHighlightCards();
					ShowCharacterInsidePanel(_currentGrid);
				}
				ACInfo.text = _currentCharacter.AC.ToString();
				// Marks attack range from the starting grid; each later cursor move unmarks the
				// old grid (all flags false) before marking the new one.
				_currentGrid.MarkGridsWithinRangeForAttack(_currentCharacter, true, false, true);
			}
			base.StartState();
		}

		public override void EndState()
		{
			// ReturnAllToNormal empties PassedGrids, so any caller that needs the path must copy
			// it before calling EndState.
			ReturnAllToNormal();
			WarInfo.GridController.GridDrawer.ToggleAirRoadVisibility(_currentCharacter.CanAttackHidden());
			MoveStateUI.SetActive(value: false);
			base.EndState();
		}

		public override void UpdateState()
		{
			base.UpdateState();
			// Uncontrolled characters are driven by WaitAISetMovement; StateStarted stays false
			// until base.StartState has run.
			if (!_currentCharacter.Controllable || !StateStarted)
			{
				return;
			}
			float axisRawHorizontal = CalberixUtility.GetAxisRawHorizontal();
			float axisRawVertical = CalberixUtility.GetAxisRawVertical();
			if (!_AcceptInput && axisRawHorizontal == 0f && axisRawVertical == 0f)
			{
				_AcceptInput = true;
			}
			if (!_AcceptInput)
			{
				return;
			}
			// Cancel drops the plotted path and returns to the command state; ChangeToCommand also
			// clears the stat previews.
			if (Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Cancel"))
			{
				WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cancel);
				UnMarkAllAttackableGrids();
				ChangeToCommand();
				return;
			}
			if (Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm"))
			{
				// Confirm needs a path whose final step is valid; otherwise only the cancel sound
				// plays.
				if (IsMoveValid())
				{
					UnMarkAllAttackableGrids();
					_currentGrid = GetLastValidGrid().PassedConnection.NeighborGrid;
					int previousAC = _currentCharacter.AC;
					WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Confirm);
					// Copied because EndState clears PassedGrids.
					List<PassedGrid> passedGrids = new List<PassedGrid>(PassedGrids);
					EndState();
					if (characterControllable)
					{
						HideCharPanels();
					}
					// The animation state's fields are set after ChangeState and before
					// StartState, so they are in place when it starts; it gets the grid and AC
					// from before the move.
					WarInfo.StateController.ChangeState(WarStateEnum.CommandMoveAnimation, false);
					CommandMoveAnimationState commandMoveAnimationState = WarInfo.StateController.CurrentState.State as CommandMoveAnimationState;
					commandMoveAnimationState.PreviousPosition = _currentCharacter.CurrentGrid;
					commandMoveAnimationState.PreviousAC = previousAC;
					commandMoveAnimationState.PassedGrids = passedGrids;
					WarInfo.StateController.StartState();
				}
				else
				{
					WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cancel);
				}
				return;
			}
			WarDirection warDirection = WarDirection.None;
			// Tab buttons swap the last step for a sibling. The cursor goes back to the grid
			// before it, the last entry and its cost are removed, and SelectGridWithRotation
			// rotates from that step's direction: -1 for left, +1 for right. Example: on path
			// S→A→B entered East, ChangeTabR removes B and tries the direction after East from A.
			if (Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabL") || Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabR"))
			{
				Grid grid = ((PassedGrids.Count <= 1) ? _currentCharacter.CurrentGrid.ParentGrid : PassedGrids[PassedGrids.Count - 2].PassedConnection.NeighborGrid);
				WarDirection warDirection2 = ((PassedGrids.Count <= 0) ? WarDirection.None : PassedGrids[PassedGrids.Count - 1].PassedConnection.Direction);
				// With an empty path there is no step to rotate, so the frame ends.
				if (warDirection2 != WarDirection.None)
				{
					WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cursor);
					if (Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabL"))
					{
						_currentGrid.MarkGridsWithinRangeForAttack(_currentCharacter, false, false, false);
						_currentGrid = grid;
						_movementCost -= PassedGrids[PassedGrids.Count - 1].MovementCost;
						if (mustTurn)
						{
							mustTurn = false;
						}
						PassedGrids[PassedGrids.Count - 1].PassedConnection.Line.SetToNormal();
						PassedGrids.RemoveAt(PassedGrids.Count - 1);
						SelectGridWithRotation(_currentGrid, warDirection2, -1);
					}
					if (Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabR"))
					{
						_currentGrid.MarkGridsWithinRangeForAttack(_currentCharacter, false, false, false);
						_currentGrid = grid;
						_movementCost -= PassedGrids[PassedGrids.Count - 1].MovementCost;
						if (mustTurn)
						{
							mustTurn = false;
						}
						PassedGrids[PassedGrids.Count - 1].PassedConnection.Line.SetToNormal();
						PassedGrids.RemoveAt(PassedGrids.Count - 1);
						SelectGridWithRotation(_currentGrid, warDirection2, 1);
					}
				}
				else
				{
					return;
				}
			}
			// A tab press falls through to here; a tab press without stick input ends the frame.
			if (axisRawHorizontal == 0f && axisRawVertical == 0f)
			{
				return;
			}
			// Both axes set gives a diagonal from their signs, e.g. h=1, v=-1 gives SouthEast;
			// clearing _AcceptInput means a held stick gives only this one step.
			if (axisRawHorizontal != 0f && axisRawVertical != 0f)
			{
				if (axisRawHorizontal > 0f && axisRawVertical > 0f)
				{
					warDirection = WarDirection.NorthEast;
				}
				if (axisRawHorizontal < 0f && axisRawVertical > 0f)
				{
					warDirection = WarDirection.NorthWest;
				}
				if (axisRawHorizontal > 0f && axisRawVertical < 0f)
				{
					warDirection = WarDirection.SouthEast;
				}
				if (axisRawHorizontal < 0f && axisRawVertical < 0f)
				{
					warDirection = WarDirection.SouthWest;
				}
				_AcceptInput = false;
			}
			else if (axisRawHorizontal != 0f)
			{
				if (axisRawHorizontal > 0f)
				{
					warDirection = WarDirection.East;
				}
				else
				{
					warDirection = WarDirection.West;
				}
				_AcceptInput = false;
			}
			else if (axisRawVertical != 0f)
			{
				if (axisRawVertical > 0f)
				{
					warDirection = WarDirection.North;
				}
				else
				{
					warDirection = WarDirection.South;
				}
				_AcceptInput = false;
			}
			if (warDirection != WarDirection.None)
			{
				SelectGrid(_currentGrid, warDirection);
			}
		}

		private IEnumerator WaitAISetMovement()
		{
			// For each grid on the AI path, finds the cursor's neighbour with that ID and steps in
			// its direction after 0.2 s. SelectGrid moves _currentGrid, so the next search starts
			// from the new grid. If no neighbour matches, the previous direction is reused (None
			// on the first step).
			List<Grid> path = WarInfo.AIBrain.movePath;
			WarDirection selectGridDirection = WarDirection.None;
			bool found = false;
			for (int i = 0; i < path.Count; i++)
			{
				found = false;
				for (int j = 0; j < _currentGrid.Neighbors.Count && !found; j++)
				{
					if (_currentGrid.Neighbors[j].NeighborGrid.ID == path[i].ID)
					{
						selectGridDirection = _currentGrid.Neighbors[j].Direction;
						found = true;
					}
				}
				yield return VeryShortWait;
				SelectGrid(_currentGrid, selectGridDirection);
			}
			yield return VeryShortWait;
			// Drops trailing invalid steps so the handed-over path ends on a valid grid; no
			// PreviousPosition or PreviousAC is set on this route.
			cleanAIMovePath();
			List<PassedGrid> newPassedGrids = new List<PassedGrid>(PassedGrids);
			EndState();
			WarInfo.StateController.ChangeState(WarStateEnum.CommandMoveAnimation, false);
			CommandMoveAnimationState nextState = WarInfo.StateController.CurrentState.State as CommandMoveAnimationState;
			nextState.PassedGrids = newPassedGrids;
			WarInfo.StateController.StartState();
		}

		private void cleanAIMovePath()
		{
			bool flag = false;
			// Walks backward and stops at the first valid entry; invalid entries before it stay.
			for (int num = PassedGrids.Count - 1; num >= 0 && !flag; num--)
			{
				if (!PassedGrids[num].IsValid)
				{
					PassedGrids[num].PassedConnection.Line.SetToNormal();
					PassedGrids.RemoveAt(num);
				}
				else
				{
					flag = true;
				}
			}
		}

		private void ChangeToCommand()
		{
			// Clears stat previews before EndState; the second argument to ChangeState is true
			// here and false in the hand-offs to the animation state.
			WarInfo.CharacterPanelController.ClearPlayerStatChanges(_currentCharacter.FactionType);
			EndState();
			WarInfo.StateController.ChangeState(WarStateEnum.Command, true);
		}

		private void TryMoveToGrid(GridNeighbor neighbourGrid, bool ignoreAutoShortcut = false)
		{
			// Stepping back onto the start grid discards the whole path. MovePointer runs first,
			// so it still sees the old entries for refogging; ReturnAllToNormal then resets the
			// cost and the AC readout.
			if (neighbourGrid.NeighborGrid.ID == _currentCharacter.CurrentGrid.ParentGrid.ID)
			{
				mustTurn = false;
				MovePointer(neighbourGrid);
				ReturnAllToNormal();
				return;
			}
			bool flag = false;
			// Revisiting a grid on the path cuts every entry after it: path S→A→B→C stepping onto
			// A leaves S→A, and the cost is recomputed at 400.
			for (int i = 0; !flag && i < PassedGrids.Count; i++)
			{
				if (PassedGrids[i].PassedConnection.NeighborGrid.ID == neighbourGrid.NeighborGrid.ID)
				{
					flag = true;
					// Skips the matching entry so that it stays on the path.
					i++;
					while (i < PassedGrids.Count)
					{
						PassedGrids[i].PassedConnection.Line.SetToNormal();
						PassedGrids.RemoveAt(i);
					}
				}
			}
			if (!flag)
			{
				PassedGrid passedGrid = new PassedGrid();
				passedGrid.PassedConnection = neighbourGrid;
				// Shortcut: if the new grid can be walked to straight from the start, the path
				// collapses to that one step. Otherwise each entry but the last is tried, and the
				// path is cut just after the first that reaches it; the cut shortens the list,
				// which ends the loop. Example: S→A→B→C with D next to A gives S→A→D. Rotation
				// calls pass ignoreAutoShortcut, and enemy-blocked targets skip this.
				if (!ignoreAutoShortcut && PassedGrids.Count > 0 && !neighbourGrid.NeighborGrid.IsBlockedByEnemy(_currentCharacter))
				{
					if (_currentCharacter.CurrentGrid.ParentGrid.FindNeighborToWalk(neighbourGrid.NeighborGrid, _currentCharacter.CanMoveHidden()).NeighborGrid != null)
					{
						CutPassedGridsTail(0);
						neighbourGrid = _currentCharacter.CurrentGrid.ParentGrid.FindNeighborToWalk(neighbourGrid.NeighborGrid, _currentCharacter.CanMoveHidden());
						passedGrid.PassedConnection = neighbourGrid;
						mustTurn = false;
					}
					else
					{
						for (int j = 0; j < PassedGrids.Count - 1; j++)
						{
							if (PassedGrids[j].PassedConnection.NeighborGrid.FindNeighborToWalk(neighbourGrid.NeighborGrid, _currentCharacter.CanMoveHidden()).NeighborGrid != null)
							{
								CutPassedGridsTail(j + 1);
								neighbourGrid = PassedGrids[j].PassedConnection.NeighborGrid.FindNeighborToWalk(neighbourGrid.NeighborGrid, _currentCharacter.CanMoveHidden());
								passedGrid.PassedConnection = neighbourGrid;
								mustTurn = false;
							}
						}
					}
				}
				// While mustTurn holds, no entry is added; only revisits and returns to the start
				// change the path.
				if (!mustTurn)
				{
					// Wayfarer takes one off a step costing more than 1 when more than 2 AC remain
					// before the step. Example: AC 5, 2 spent, grid cost 3: 5-2=3>2, so the step
					// costs 2. AirSupremacy makes every step cost 1, and Wayfarer is checked
					// first.
					if (_currentCharacter.HasPassiveOfType(PassiveSkillType.Wayfarer) && _currentCharacter.AC - _movementCost > 2 && neighbourGrid.NeighborGrid.GetMoveCost() > 1)
					{
						passedGrid.MovementCost = neighbourGrid.NeighborGrid.GetMoveCost() - 1;
					}
					else if (_currentCharacter.HasPassiveOfType(PassiveSkillType.AirSupremacy))
					{
						passedGrid.MovementCost = 1;
					}
					else
					{
						passedGrid.MovementCost = neighbourGrid.NeighborGrid.GetMoveCost();
					}
					_movementCost += passedGrid.MovementCost;
					// A step is invalid if the total cost exceeds AC or SearchFillable finds
					// nothing. Only an AC overrun or an enemy block sets mustTurn and moves the
					// pointer here. An unfillable grid still gets a red entry, and the cursor
					// moves on at 409.
					if (_currentCharacter.AC < _movementCost || neighbourGrid.NeighborGrid.SearchFillable(_currentCharacter) == null)
					{
						if (neighbourGrid.NeighborGrid.IsBlockedByEnemy(_currentCharacter) || _currentCharacter.AC < _movementCost)
						{
							mustTurn = true;
							MovePointer(neighbourGrid);
						}
						passedGrid.IsValid = false;
						neighbourGrid.Line.SetToRed();
					}
					else
					{
						passedGrid.IsValid = true;
						neighbourGrid.Line.SetToGreen();
					}
					PassedGrids.Add(passedGrid);
				}
			}
			else
			{
				// Revisit case: mustTurn is lifted and the cost is rebuilt from the entries that
				// remain.
				mustTurn = false;
				_movementCost = 0;
				for (int k = 0; k < PassedGrids.Count; k++)
				{
					_movementCost += PassedGrids[k].MovementCost;
				}
			}
			// Skipped when the mustTurn branch already moved the pointer, or when mustTurn was
			// already set and nothing was added.
			if (!mustTurn)
			{
				MovePointer(neighbourGrid);
			}
		}

		private void CutPassedGridsTail(int startIdx)
		{
			// Resets lines and removes entries from startIdx onward, then recomputes the cost;
			// startIdx 0 empties the path.
			int i = startIdx;
			while (i < PassedGrids.Count)
			{
				PassedGrids[i].PassedConnection.Line.SetToNormal();
				PassedGrids.RemoveAt(i);
			}
			_movementCost = 0;
			for (int j = 0; j < PassedGrids.Count; j++)
			{
				_movementCost += PassedGrids[j].MovementCost;
			}
		}

		private void MovePointer(GridNeighbor neighbourGrid)
		{
			WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cursor);
			// The old grid's attack marks are cleared before _currentGrid changes, since the
			// unmark call works from the grid it is made on.
			_currentGrid.MarkGridsWithinRangeForAttack(_currentCharacter, false, false, false);
			// In the mustTurn call the new step is not yet in PassedGrids, so the last entry there
			// plays the role the second-to-last plays otherwise.
			if (characterControllable && PassedGrids.Count > 1)
			{
				if (mustTurn)
				{
					_currentGrid.RefogConnections(PassedGrids[PassedGrids.Count - 1].PassedConnection);
				}
				else
				{
					_currentGrid.RefogConnections(PassedGrids[PassedGrids.Count - 2].PassedConnection);
				}
			}
			_currentGrid = neighbourGrid.NeighborGrid;
			if (_currentCharacter.Controllable)
			{
				CameraToGridFocus(neighbourGrid.NeighborGrid.transform);
				_currentGrid.MarkGridsWithinRangeForAttack(_currentCharacter, true, false, true);
			}
			// Remaining AC is AC minus path cost, red when negative: AC 3 with cost 5 shows -2 in
			// red.
			ACInfo.text = (_currentCharacter.AC - _movementCost).ToString();
			if (_currentCharacter.AC - _movementCost < 0)
			{
				ACInfo.color = Color.red;
			}
			else
			{
				ACInfo.color = Color.white;
			}
			if (characterControllable)
			{
				_currentGrid.UnfogConnections();
				WarInfo.TurnController.UnHighlightCards();
				ShowCharacterInsidePanel(neighbourGrid.NeighborGrid);
			}
			// Grids on the vision controller's grid layer are in sight: field info and stat
			// previews are shown, and an uncontrolled character becomes visible on entering sight
			// and hidden on leaving it.
			if (_currentGrid.gameObject.layer == WarInfo.WarVisionController.gridLayer)
			{
				if (!characterVisible && !characterControllable)
				{
					characterVisible = true;
					EventManager.Instance.TriggerEvent(new SetPointerActive(true, false, _currentCharacter.gameObject));
				}
				CameraToGridFocus(_currentGrid.transform);
				FieldInfo.GetComponent<CanvasGroup>().alpha = 1f;
				FieldInfo.SetFieldName(_currentGrid.GetGridTypeName());
				FieldInfo.SetTargetStats(_currentCharacter, _currentGrid);
				WarInfo.CharacterPanelController.ShowPlayerStatChanges(_currentCharacter, _currentGrid);
			}
			else if (characterVisible && !characterControllable)
			{
				characterVisible = false;
				FieldInfo.GetComponent<CanvasGroup>().alpha = 0f;
				EventManager.Instance.TriggerEvent(new SetPointerActive(false, false));
			}
		}

		private void SelectGridWithRotation(Grid grid, WarDirection inputDirection, int rotationDirection)
		{
			// Rotates the direction one step per call and recurses until a neighbour exists that
			// is neither the start grid nor on the path, then adds it without the shortcut.
			WarDirection warDirection = WarInfo.MovementController.TryRotate(inputDirection, grid, rotationDirection);
			GridNeighbor neighbour = grid.GetCharacterMovementNeighbour(_currentCharacter, warDirection, DirectionUtility.GetDirectionNeighbour(warDirection));
			if (neighbour.NeighborGrid != null && neighbour.NeighborGrid.ID != _currentCharacter.CurrentGrid.ParentGrid.ID && !PassedGrids.Exists((PassedGrid x) => x.PassedConnection.NeighborGrid.ID == neighbour.NeighborGrid.ID))
			{
				TryMoveToGrid(neighbour, ignoreAutoShortcut: true);
			}
			else
			{
				SelectGridWithRotation(grid, warDirection, rotationDirection);
			}
		}

		private void SelectGrid(Grid grid, WarDirection inputDirection)
		{
			GridNeighbor characterMovementNeighbour = grid.GetCharacterMovementNeighbour(_currentCharacter, inputDirection, DirectionUtility.GetDirectionNeighbour(inputDirection));
			// Under mustTurn, if the press points to a new grid, the direction back toward the
			// previous grid (or start) is looked up. If the pressed direction lists it as an
			// adjacent direction, the back direction is used, so a near-miss press still retreats.
			// Example: back is West and NorthWest is pressed.
			if (mustTurn && characterMovementNeighbour.NeighborGrid != null && characterMovementNeighbour.NeighborGrid.ID != _currentCharacter.CurrentGrid.ParentGrid.ID && !PassedGrids.Exists((PassedGrid x) => x.PassedConnection.NeighborGrid.ID == characterMovementNeighbour.NeighborGrid.ID))
			{
				WarDirection warDirection = ((PassedGrids.Count <= 1) ? _currentGrid.GetDirectionToAnotherGrid(_currentCharacter.CurrentGrid.ParentGrid) : _currentGrid.GetDirectionToAnotherGrid(PassedGrids[PassedGrids.Count - 2].PassedConnection.NeighborGrid));
				WarDirection[] directionNeighbour = DirectionUtility.GetDirectionNeighbour(inputDirection);
				if (System.Array.Exists(directionNeighbour, (WarDirection x) => x == warDirection))
				{
					characterMovementNeighbour = grid.GetCharacterMovementNeighbour(_currentCharacter, warDirection, DirectionUtility.GetDirectionNeighbour(warDirection));
					// Every route needs a neighbour that exists, is not hidden and has a line
					// valid for this character's hidden-movement ability.
					if (characterMovementNeighbour.NeighborGrid != null && !characterMovementNeighbour.NeighborGrid.isHidden && characterMovementNeighbour.Line.IsValid(_currentCharacter.CanMoveHidden()))
					{
						TryMoveToGrid(characterMovementNeighbour);
					}
				}
				else if (characterMovementNeighbour.NeighborGrid != null && !characterMovementNeighbour.NeighborGrid.isHidden && characterMovementNeighbour.Line.IsValid(_currentCharacter.CanMoveHidden()))
				{
					TryMoveToGrid(characterMovementNeighbour);
				}
			}
			else if (characterMovementNeighbour.NeighborGrid != null && !characterMovementNeighbour.NeighborGrid.isHidden && characterMovementNeighbour.Line.IsValid(_currentCharacter.CanMoveHidden()))
			{
				TryMoveToGrid(characterMovementNeighbour);
			}
		}

		private void UpdateSurroundingGrids()
		{
			if (PassedGrids.Count == 0)
			{
				// Without a path, every neighbour with a line visible to move along counts;
				// otherwise, grids already on the path are excluded.
				SurroundingGrids = _currentGrid.Neighbors.FindAll((GridNeighbor x) => _currentCharacter.IsVisibleToMove(x.Line));
			}
			else
			{
				SurroundingGrids = _currentGrid.Neighbors.FindAll((GridNeighbor x) => _currentCharacter.IsVisibleToMove(x.Line) && !PassedGrids.Exists((PassedGrid y) => y.PassedConnection.NeighborGrid.ID == x.NeighborGrid.ID));
			}
		}

		private void UnMarkAllAttackableGrids()
		{
			_currentGrid.MarkGridsWithinRangeForAttack(_currentCharacter, false, false, false);
		}

		private void ReturnAllToNormal()
		{
			// Panels are redrawn for the grid the cursor is on when this runs.
			if (characterControllable)
			{
				WarInfo.TurnController.UnHighlightCards();
				ShowCharacterInsidePanel(_currentGrid);
			}
			foreach (PassedGrid passedGrid in PassedGrids)
			{
				passedGrid.PassedConnection.Line.SetToNormal();
			}
			_movementCost = 0;
			ACInfo.text = _currentCharacter.AC.ToString();
			ACInfo.color = Color.white;
			PassedGrids.Clear();
		}

		private bool IsMoveValid()
		{
			// The path must be non-empty and its final entry valid; earlier invalid entries do not
			// block confirm.
			if (PassedGrids == null || (PassedGrids.Count == 0 || !PassedGrids.Exists((PassedGrid x) => x.IsValid == true) || !PassedGrids[PassedGrids.Count - 1].IsValid))
			{
				return false;
			}
			return true;
		}

		private PassedGrid GetLastValidGrid()
		{
			// After IsMoveValid has passed, this is the final entry.
			return PassedGrids.FindLast((PassedGrid x) => x.IsValid);
		}

		private void ShowCharacterInsidePanel(Grid gridToCheck)
		{
			// The mover keeps the first panel of its side, where the stat preview shows; the grid's
			// others follow it.
			if (_currentCharacter.FactionType == WarFaction.Enemy1)
			{
				WarInfo.CharacterPanelController.HideEnemyPanel();
				WarInfo.CharacterPanelController.ClearEnemyPanel();
				WarInfo.CharacterPanelController.UpdateEnemyPanel(0, _currentCharacter);
			}
			else
			{
				WarInfo.CharacterPanelController.HideAllyPanel();
				WarInfo.CharacterPanelController.ClearAllyPanel();
				WarInfo.CharacterPanelController.UpdateAllyPanel(0, _currentCharacter);
			}
			// Each other character on the grid is added after the mover, and those of an opposing
			// faction get a glow comparison against the mover.
			foreach (WarCharacter item in gridToCheck.GetCharacterInsideGrid())
			{
				if (_currentCharacter.FactionType == WarFaction.Enemy1)
				{
					if (item.HashUniqueID != _currentCharacter.HashUniqueID)
					{
						WarInfo.CharacterPanelController.UpdateEnemyPanel(item);
					}
					if (item.FactionType != _currentCharacter.FactionType)
					{
						WarInfo.CharacterPanelController.EnemyPanelGlowSnW(_currentCharacter, item);
					}
				}
				else
				{
					if (item.HashUniqueID != _currentCharacter.HashUniqueID)
					{
						WarInfo.CharacterPanelController.UpdateAllyPanel(item);
					}
					if (item.FactionType != _currentCharacter.FactionType)
					{
						WarInfo.CharacterPanelController.AllyPanelGlowSnW(_currentCharacter, item);
					}
				}
			}
			WarInfo.TurnController.HighlightCards(gridToCheck.GetCharacterInsideGrid(), false);
			if (_currentCharacter.FactionType == WarFaction.Enemy1)
			{
				WarInfo.CharacterPanelController.ShowPanel(WarFaction.Enemy1);
			}
			else
			{
				WarInfo.CharacterPanelController.ShowPanel(WarFaction.Ally);
			}
		}

		private void HideCharPanels()
		{
			if (_currentCharacter.FactionType == WarFaction.Enemy1)
			{
				WarInfo.CharacterPanelController.HideEnemyPanel();
				WarInfo.CharacterPanelController.ClearEnemyPanel();
			}
			else
			{
				WarInfo.CharacterPanelController.HideAllyPanel();
				WarInfo.CharacterPanelController.ClearAllyPanel();
			}
		}

		private void ApplyACMove()
		{
			// Charges AC for leading valid entries in order, stopping at the first invalid one.
			for (int i = 0; i < PassedGrids.Count && PassedGrids[i].IsValid; i++)
			{
				WarInfo.TurnController.CurrentCharacterSpendAC(PassedGrids[i].MovementCost);
			}
		}

		private void CameraToGridFocus(Transform grid)
		{
			EventManager.Instance.TriggerEvent(new ChangeCameraFocus(grid));
		}
	}
}
