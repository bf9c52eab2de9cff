/*
 * Plays out a move the character has already chosen, one grid at a time along PassedGrids, then
 * hands control to the follow-up states. Move registers CheckGridStep as the movement controller's
 * completion callback, moves and charges AC for each step, and polls stepDone until CheckGridStep
 * sets it. CheckGridStep applies special-grid effects and can shorten the path or set isLastMove,
 * which Move reads once the step is done. When the walk ends, MoveDone, movingCharacterDead and
 * FinishCheckingPostMove chain scenario-event, dead-check, rotation and command states through
 * StateEnd callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Calberix.War
{
	public class CommandMoveAnimationState : WarState
	{
		/// <summary>
		/// Path steps in order: each entry's PassedConnection.NeighborGrid is the grid entered and
		/// MovementCost what it costs. CheckGridStep may cut entries off the end during the walk.
		/// </summary>
		public List<PassedGrid> PassedGrids;
		[HideInInspector]
		public GridLocalPosition PreviousPosition;
		[HideInInspector]
		public int PreviousAC;

		public Grid currentGrid;
		/// <summary>
		/// Set when a special grid's effect is applied during this move, and cleared again when an
		/// AC-down or paralyze grid holds three or more characters.
		/// </summary>
		public bool PassedSpecialGrid;

		/// <summary>
		/// Set by a paralyze grid; makes FinishCheckingPostMove end the turn instead of opening
		/// rotation.
		/// </summary>
		bool StoppedAndSkipped;
		int step;
		bool isLastMove;
		bool stepDone;
		bool triggeredSpecialEffect;

		WarCharacter _currentCharacter;

		/// <summary>
		/// The waits are cached so the coroutine can yield them again on every step without
		/// creating new ones.
		/// </summary>
		WaitForSeconds MoveDelay = new WaitForSeconds (0.5f);
		WaitForSeconds ShortMoveDelay = new WaitForSeconds (0.2f);
		WaitForSeconds WaitStep = new WaitForSeconds (0.1f);

		WaitForSeconds DamagedFastDelay = new WaitForSeconds (0.3f);
		WaitForSeconds DamagedNormalDelay = new WaitForSeconds (0.5f);

		public override void StartState ()
		{
			EventManager.Instance.TriggerEvent (new SetPointerActive (false));
			EventManager.Instance.TriggerEvent (new SetInfoActive (false));
			WarInfo.WarUIController.ActivateTopPanel ();
			PassedSpecialGrid = false;
			StoppedAndSkipped = false;
			isLastMove = false;
			step = 0;
			_currentCharacter = WarInfo.TurnController.PlayedCharacter;
			// Fog updating stays on for the whole walk and is switched off in MoveDone; it is only
			// touched when a vision handler exists.
			if (_currentCharacter.VisionHandler != null) 
				_currentCharacter.VisionHandler.FogUpdating = true;
			if (_currentCharacter.isVisible ()) {
				CameraToGridFocus (_currentCharacter.transform);
			} else {
				CameraToGridFocus (null);
			}
			base.StartState ();
			StartCoroutine (Move ());
		}

		System.Collections.IEnumerator Move()
		{
			// Must be set before the first MoveCharacterPosition; without it stepDone is never set
			// and the wait loop below never ends.
			WarInfo.MovementController.MoveDoneEvent = CheckGridStep;

			currentGrid = _currentCharacter.CurrentGrid.ParentGrid;
			if (_currentCharacter.isVisible ()) {
				CameraToGridFocus (_currentCharacter.transform);
			} else {
				CameraToGridFocus (null);
			}
			// Initial pause: 0.1 s for a non-ally hidden in fog, 0.2 s in fast mode or for any
			// other non-ally, 0.5 s for a visible ally at normal speed.
			if (_currentCharacter.FactionType != WarFaction.Ally && !_currentCharacter.isVisible () && currentGrid.IsFogged ()) {
				yield return WaitStep;
			} else if (WarInfo.StateController.isFasten || _currentCharacter.FactionType != WarFaction.Ally) {
				yield return ShortMoveDelay;
			} else {
				yield return MoveDelay;
			}
			step = 0;
			// Count is read again each pass because CheckGridStep can remove the tail; a 5-step
			// path cut to 3 ends the loop after step 2.
			while (step < PassedGrids.Count) {
				// The model is turned before currentGrid advances, since the direction is measured
				// from the grid being left.
				WarInfo.MovementController.RotateObjectToSeeGridNeighbour (_currentCharacter.GetComponentInChildren<Rigidbody> ().transform, currentGrid, currentGrid.GetDirectionToAnotherGrid (PassedGrids [step].PassedConnection.NeighborGrid));
				currentGrid = PassedGrids [step].PassedConnection.NeighborGrid;
				triggeredSpecialEffect = false;
				stepDone = false;
				WwiseManager.Instance.PlaySFX (WwiseManager.MinigameFX.War_Pion_Moving);
				WarInfo.MovementController.MoveCharacterPosition (_currentCharacter, currentGrid);
				WarInfo.TurnController.CurrentCharacterSpendAC (PassedGrids [step].MovementCost);
				// Waits in 0.1 s steps until CheckGridStep marks the step done.
				while (!stepDone) {
					yield return WaitStep;
				}
				if (_currentCharacter.isVisible ()) {
					CameraToGridFocus (_currentCharacter.transform);
				} else {
					CameraToGridFocus (null);
				}
				// Extra pause so the effect can be seen: 0.3 s in fast mode, 0.5 s otherwise.
				if (triggeredSpecialEffect) {
					if (WarInfo.StateController.isFasten) {
						yield return DamagedFastDelay;
					} else {
						yield return DamagedNormalDelay;
					}
				}
				// A grid that triggers a scenario for this faction ends the walk there, even with
				// path entries left.
				if (currentGrid.TriggerScenarioFor == _currentCharacter.FactionType) {
					isLastMove = true;
				}
				if(isLastMove){
					break;
				}
				step++;
			}
			// A character killed on a damage grid skips this; movingCharacterDead has already
			// started the dead-check chain.
			if (_currentCharacter.Health.Value> 0f) {
				WarInfo.CharacterPanelController.UpdateAllyPanel (0, _currentCharacter);
				WarInfo.AIBrain.UpdateCharacterProximityMap (_currentCharacter, _currentCharacter.FactionType);
				MoveDone ();
			}
		}

		/// <summary>
		/// Runs after each step; only special grids do anything, and every path ends by setting
		/// stepDone so Move can continue.
		/// </summary>
		void CheckGridStep(){
			int TotalhAC = 0;
			if (currentGrid.Type == GridTypeEnum.Special) {
				PassedSpecialGrid = true;
				triggeredSpecialEffect = true;
				if (currentGrid.SpecialEffect == SpecialGridEffect.ACDown) {
					// AC-down and paralyze grids only act when fewer than three characters are
					// inside; otherwise the special-grid flag is undone.
					if (currentGrid.GetCharacterInsideGrid ().Count < 3) {
						WwiseManager.Instance.PlaySFX (WwiseManager.MinigameFX.War_Ranjau_Woosh);
						PutParticleAndPlay ("SPDownGridParticle", _currentCharacter.transform);
						if (_currentCharacter.isVisible ()) {
							GameObject obj = WarPrefabs.Instance.InstantiateAndPutInParent (WarPrefabs.Instance.BuffPopupItem);
							obj.GetComponent<BuffTextPopup> ().SetTextAndShow ("SP Down", Color.grey, true, false);
						} else {
							WarInfo.CharacterPanelController.CharacterBuffPopup(_currentCharacter, "SP Down", Color.grey, false);
						}
						_currentCharacter.AC -= 2;
						// After the 2 AC loss, sums the costs of the remaining steps and cuts the
						// path at the first one the new AC cannot pay. Example: AC 3, remaining
						// costs 1, 2, 1 give totals 1, 3, 4; the third step and everything after
						// it are removed.
						for (int i = step + 1; i < PassedGrids.Count; i++) {
							TotalhAC += PassedGrids [i].MovementCost;
							if (TotalhAC > _currentCharacter.AC) {
								PassedGrids.RemoveRange (i, PassedGrids.Count - i);
								break;
							}
						}
						if (PassedGrids.Count - 1 <= step) {
							isLastMove = true;
						}
					} else {
						PassedSpecialGrid = false;
					}
				}
				if (currentGrid.SpecialEffect == SpecialGridEffect.StopAndParalyze) {
					if (currentGrid.GetCharacterInsideGrid ().Count < 3) {
						PutParticleAndPlay ("ParalyzeGridParticle", _currentCharacter.transform, new Vector3 (0f, 0.8f, 0f));
						ApplyBuff (_currentCharacter, WarInfo.GridController.getSpecialGridBuff (currentGrid.SpecialEffect));
						StoppedAndSkipped = true;
						isLastMove = true;
					} else {
						PassedSpecialGrid = false;
					}
				}
				if (currentGrid.SpecialEffect == SpecialGridEffect.Damage) {
					WwiseManager.Instance.PlaySFX (WwiseManager.MinigameFX.War_Ranjau_Woosh);
					if (_currentCharacter.isVisible ()) {
						GameObject obj = WarPrefabs.Instance.InstantiateAndPutInParent (WarPrefabs.Instance.BuffPopupItem);
						obj.GetComponent<BuffTextPopup> ().SetTextAndShow ("Damaged", new Color (1f, 0.5f, 0), true, false);
					} else {
						WarInfo.CharacterPanelController.CharacterBuffPopup(_currentCharacter, "Damaged", new Color (1f, 0.5f, 0), false);
					}		
					PutParticleAndPlay ("DamagedGridParticle", _currentCharacter.transform);
					// Damage is 10% of max health, rounded: a max of 250 loses 25.
					_currentCharacter.DecreaseHealth (Mathf.RoundToInt(0.1f * _currentCharacter.Health.MaxValue), true);
					WarInfo.CharacterPanelController.CharacterCharged (_currentCharacter,false);
					// isLastMove makes Move leave its loop, and its health check then keeps
					// MoveDone from running.
					if (_currentCharacter.Health.Value <= 0f) {
						movingCharacterDead ();
						isLastMove = true;
					}
				}
				if (currentGrid.SpecialEffect == SpecialGridEffect.Poison) {
					PutParticleAndPlay ("PoisonGridParticle", _currentCharacter.transform);
					ApplyBuff (_currentCharacter, WarInfo.GridController.getSpecialGridBuff (currentGrid.SpecialEffect));
				}
				if (currentGrid.SpecialEffect == SpecialGridEffect.Burn) {
					PutParticleAndPlay ("BurnGridParticle", _currentCharacter.transform);
					ApplyBuff (_currentCharacter, WarInfo.GridController.getSpecialGridBuff (currentGrid.SpecialEffect));
				}
			}
			stepDone = true;
		}

		/// <summary>
		/// Charges AC for each leading entry in order, stopping at the first entry that is not
		/// valid.
		/// </summary>
		void ApplyACMove(){
			int i = 0;
			while (i < PassedGrids.Count && PassedGrids[i].IsValid) {
				WarInfo.TurnController.CurrentCharacterSpendAC (PassedGrids [i].MovementCost);
				i++;
			}
		}

		/// <summary>
		/// Buffs of type None are skipped, so an effect without a buff applies nothing.
		/// </summary>
		void ApplyBuff(WarCharacter buffedChar, WarBuff buffToApply){
			if (buffToApply.Type != WarBuffType.None) {
				buffedChar.ApplyBuff (buffToApply, false);
			}
		}

		/// <summary>
		/// ChangeState gets false so ScenarioTrigger and StateEnd can be set on the new state
		/// before StartState runs it.
		/// </summary>
		void MoveDone(){
			if (_currentCharacter.VisionHandler != null) {
				_currentCharacter.VisionHandler.FogUpdating = false;
			}
			WarInfo.CharacterPanelController.CharacterStatUpdated (_currentCharacter);
			WarInfo.StateController.ChangeState (WarStateEnum.WarSpecialEvent, false);
			WarSpecialEventState tempState = (WarSpecialEventState) WarInfo.StateController.CurrentState.State;
			tempState.StateEnd = FinishCheckingPostMove;
			tempState.ScenarioTrigger = ScenarioTriggerType.PostMove;
			WarInfo.StateController.StartState ();
		}

		/// <summary>
		/// A normal move goes on to rotation, with no cancel route, and returns to Command when
		/// rotation ends. A paralyze stop ends the turn instead, lets a non-controllable
		/// character's AI record the grid, and runs end-of-turn scenarios before the next turn.
		/// </summary>
		void FinishCheckingPostMove(){
			if (!StoppedAndSkipped) {
				WarInfo.StateController.ChangeState (WarStateEnum.Rotation, false);
				RotationState tempState = (RotationState)WarInfo.StateController.CurrentState.State;
				tempState.OnCancelEvent = null;
				WarInfo.StateController.CurrentState.State.StateEnd = ChangeToCommand;
				((RotationState)WarInfo.StateController.CurrentState.State).FocusedCharacter = _currentCharacter;
				WarInfo.StateController.StartState ();
				return;
			}
			if (!_currentCharacter.Controllable) {
				WarInfo.AIBrain.RegisterParalyzeGrid (_currentCharacter.CurrentGrid.ParentGrid);
			}
			WarInfo.TurnController.PlayedCharacter.EndTurn ();
			WarInfo.TurnController.EndCharacterTurn ();
			WarInfo.StateController.ChangeState (WarStateEnum.WarSpecialEvent, false);
			WarSpecialEventState warStateTemp = (WarSpecialEventState) WarInfo.StateController.CurrentState.State;
			warStateTemp.ScenarioTrigger = ScenarioTriggerType.EndGameTurn;
			warStateTemp.StateEnd = ToCommandNextTurn;
			WarInfo.StateController.StartState ();
		}

		/// <summary>
		/// Starts the next turn and opens Command with focus on the first command button.
		/// </summary>
		void ToCommandNextTurn(){
			WarInfo.TurnController.StartNewTurn ();
			WarInfo.StateController.ChangeState (WarStateEnum.Command, false);
			CommandState cmdState = (CommandState) WarInfo.StateController.CurrentState.State;
			cmdState.selectionPanel.LastActive = cmdState.WarCommandController.CommandButton [0].CommandButton.gameObject;
			WarInfo.StateController.StartState ();
		}

		/// <summary>
		/// Death chain: end turn, dead check with this character as attacker and no attacked
		/// characters, then end-of-turn scenarios, then post-dead scenarios, then the next turn.
		/// </summary>
		void movingCharacterDead(){
			EndState ();
			WarInfo.TurnController.PlayedCharacter.EndTurn ();
			WarInfo.TurnController.EndCharacterTurn ();
			WarInfo.StateController.ChangeState (WarStateEnum.CheckChracterDead, false);
			CheckDeadState tempState = (CheckDeadState) WarInfo.StateController.CurrentState.State;
			tempState.AttackingCharacter = new List<WarCharacter> (){	_currentCharacter	};
			tempState.AttackedCharacter = new List<WarCharacter> ();
			WarInfo.StateController.CurrentState.State.StateEnd = DeadEndTurnEventCheck;
			WarInfo.StateController.StartState ();
		}

		void DeadEndTurnEventCheck(){
			WarInfo.StateController.ChangeState (WarStateEnum.WarSpecialEvent, false);
			WarSpecialEventState warStateTemp = (WarSpecialEventState) WarInfo.StateController.CurrentState.State;
			warStateTemp.ScenarioTrigger = ScenarioTriggerType.EndGameTurn;
			warStateTemp.StateEnd = PostDeadEventCheck;
			WarInfo.StateController.StartState ();
		}

		void PostDeadEventCheck(){
			WarInfo.StateController.ChangeState (WarStateEnum.WarSpecialEvent, false);
			WarSpecialEventState warStateTemp = (WarSpecialEventState) WarInfo.StateController.CurrentState.State;
			warStateTemp.ScenarioTrigger = ScenarioTriggerType.PostDead;
			warStateTemp.StateEnd = ToCommandNextTurn;
			WarInfo.StateController.StartState ();
		}

		/// <summary>
		/// Same dead check, but goes straight to the next turn without the scenario checks.
		/// </summary>
		void ToCheckDead(){
			WarInfo.StateController.ChangeState (WarStateEnum.CheckChracterDead, false);
			CheckDeadState tempState = (CheckDeadState) WarInfo.StateController.CurrentState.State;
			tempState.AttackingCharacter = new List<WarCharacter> (){	_currentCharacter	};
			tempState.AttackedCharacter = new List<WarCharacter> ();
			WarInfo.StateController.CurrentState.State.StateEnd = ToCommandNextTurn;
			WarInfo.StateController.StartState ();
		}

		void ChangeToCommand ()
		{
			// Passes true and calls no StartState, unlike the transitions above that pass false
			// and start the state themselves.
			WarInfo.StateController.ChangeState (WarStateEnum.Command, true);
		}

		void CameraToGridFocus(Transform grid){
			EventManager.Instance.TriggerEvent (new ChangeCameraFocus (grid));
		}

		/// <summary>
		/// Takes a pooled instance by prefab name and returns if none comes back. The instance is
		/// parented to the given transform at PositionTranslate, zero by default, and every child
		/// particle system is played.
		/// </summary>
		void PutParticleAndPlay(string prefabName, Transform parent, Vector3 PositionTranslate = new Vector3())
		{
			GameObject obj = BattlePoolingSystem.Instance.InstantiateAPS (prefabName);
			if(obj == null)
				return;

			obj.transform.SetParent(parent);
			obj.transform.localPosition = Vector3.zero + PositionTranslate;
			ParticleSystem[] Particles = obj.GetComponentsInChildren<ParticleSystem>();

			for (int i = 0; i < Particles.Length; i++)
			{
				Particles[i].Play();
			}
		}
	}
}
