/*
 * Runs the command phase for the played character. StartState shows that faction's panel; at the
 * start of a turn it blocks ally input and runs OnStartDebuffAnimation, which applies health
 * buffs, base and outpost recovery and paralysis before the command is taken. Controllable
 * characters choose through WarCommandController, whose WarCommandSelected event is wired to
 * SelectCommand, while others get an AI decision; SelectCommand routes to the next state. Most
 * transitions call ChangeState with false, set the new state's fields and StateEnd callback, then
 * call StartState.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Calberix.GameSettings;

namespace Calberix.War
{
	public class CommandState : WarState {
		public WarCommandController WarCommandController;
		public SelectionPanel selectionPanel;
		public ObjectivePanel objectivePanel;
		bool objectiveShowing;
		WarCharacter CommandedCharacter;
		/// <summary>
		/// True while start-of-turn effects play; UpdateState ignores input until
		/// OnStartDebuffAnimation clears it.
		/// </summary>
		bool blockInput;

		WaitForSeconds HalfSecondWait = new WaitForSeconds(0.5f);
		WaitForSeconds OneSecondWait = new WaitForSeconds(1f);
		WaitForSeconds OneHalfSecondWait = new WaitForSeconds(1.5f);

		/// <summary>
		/// The command limit is reset to None only on the first call; later calls keep it.
		/// </summary>
		public override void InitState ()
		{
			if(isFirstTime){
				WarCommandController.LimitedCommand = WarCommand.None;
				isFirstTime = false;
			}
		}

		public override void StartState ()
		{
			InitState ();

			EventManager.Instance.TriggerEvent (new SetPointerActive (false, false));
			EventManager.Instance.TriggerEvent (new SetInfoActive (false));
			// Refreshed on every start from the turn controller's played character.
			CommandedCharacter = WarInfo.TurnController.PlayedCharacter;
			WarInfo.WarUIController.ActivateTopPanel ();
			objectivePanel.Close ();
			objectiveShowing = false;
			WarInfo.TurnController.UnHighlightCards ();

			if(CommandedCharacter.isVisible())
				EventManager.Instance.TriggerEvent (new ChangeCameraFocus (CommandedCharacter.transform));

			if (CommandedCharacter.FactionType == WarFaction.Ally) {
				// turnStarted false means the turn's start effects have not run;
				// OnStartDebuffAnimation runs them and calls StartTurn.
				if (!CommandedCharacter.turnStarted) {
					blockInput = true;
					WarInfo.CharacterPanelController.HideAllyPanel ();
					WarInfo.CharacterPanelController.ClearAllyPanel ();
					WarInfo.CharacterPanelController.UpdateAllyPanel (0, CommandedCharacter);
					WarInfo.CharacterPanelController.ShowPanel (WarFaction.Ally, 0);
					WarInfo.CharacterPanelController.HideEnemyPanel ();

					// Air roads are shown only for characters that can attack or move hidden.
					WarInfo.GridController.ToggleAirRoadVisibility (CommandedCharacter.CanAttackHidden () || CommandedCharacter.CanMoveHidden ());
					StartCoroutine (OnStartDebuffAnimation ());
					if (!CommandedCharacter.Controllable) {
						WarInfo.AIBrain.NewTurnBrain ();
					}
				} else {
					WarInfo.CharacterPanelController.UpdateAllyPanel (0, CommandedCharacter);
					WarInfo.CharacterPanelController.ShowPanel (WarFaction.Ally, 0);
					WarInfo.CharacterPanelController.HideEnemyPanel ();

					if (CommandedCharacter.Controllable) {
						PreparePlayerUI ();
					} else {
						WarCommandController.SetActive (false);
						StartCoroutine (WaitAISetCommand ());
					}
				}
			} else {
				// Enemy branch: once its turn has started it always goes through WaitAISetCommand,
				// whatever Controllable says.
				if (!CommandedCharacter.turnStarted) {
					WarInfo.CharacterPanelController.HideEnemyPanel ();
					WarInfo.CharacterPanelController.ClearEnemyPanel ();
					WarInfo.CharacterPanelController.UpdateEnemyPanel (0, CommandedCharacter);
					WarInfo.CharacterPanelController.ShowPanel (WarFaction.Enemy1, 0);
					WarInfo.CharacterPanelController.HideAllyPanel ();

					WarInfo.GridController.ToggleAirRoadVisibility (CommandedCharacter.CanAttackHidden () || CommandedCharacter.CanMoveHidden ());
					StartCoroutine (OnStartDebuffAnimation ());
					if (!CommandedCharacter.Controllable) {
						WarInfo.AIBrain.NewTurnBrain ();
					}
				} else {
					WarInfo.CharacterPanelController.UpdateEnemyPanel (0, CommandedCharacter);
					WarInfo.CharacterPanelController.ShowPanel (WarFaction.Enemy1, 0);
					WarInfo.CharacterPanelController.HideAllyPanel ();
					WarCommandController.SetActive (false);
					StartCoroutine (WaitAISetCommand ());
				}
			}
			base.StartState ();
		}

		public override void UpdateState ()
		{
			base.UpdateState ();

			// IF THE CHARACTER IS SET TO BE CONTROLLED BY PLAYER
			if (!CommandedCharacter.Controllable) {
				return;
			}

			//	BLOCK INPUT IF BLOCKED 
			if (blockInput) {
				return;
			}

			if (!StateStarted) {
				return;
			}
				
			// Menu opens roaming, Delete goes to the turn check, ChangeTabR toggles the objective
			// panel; the first two go through WaitEndOfFrameToEnd.
			if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown ("Menu")) {
				WwiseManager.Instance.PlaySFX (WwiseManager.MinigameFX.War_Confirm);
				WaitEndOfFrameToEnd (ChangeToRoaming);
			}

			if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown ("Delete")) {
				WwiseManager.Instance.PlaySFX (WwiseManager.MinigameFX.War_Confirm);
				WaitEndOfFrameToEnd (ChangeToCheckTurn);
			}
			if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown ("ChangeTabR")) {
				ToggleObjective ();
			}
		}

		/// <summary>
		/// Ends this state and goes straight to a won war end.
		/// </summary>
		public void FinishWarWithCheat(){
			EndState ();
			bool IsVictory = true;
			FinishWar (IsVictory);
		}

		/// <summary>
		/// StateEnd is null, so nothing follows, and the end state is started directly rather than
		/// through the state controller.
		/// </summary>
		void FinishWar(bool IsVictory){
			WarInfo.StateController.ChangeState (WarStateEnum.WarEnd, false);
			EndWarState tempState = ((EndWarState)WarInfo.StateController.CurrentState.State);
			tempState.isVictory = IsVictory;
			tempState.StateEnd = null;
			tempState.StartState ();
		}

		public override void EndState ()
		{
			// Removing the handler here keeps SelectCommand from being attached twice when
			// PreparePlayerUI runs again; removing a handler that is not attached has no effect.
			WarCommandController.WarCommandSelected -= SelectCommand;
			WarCommandController.SetActive(false);
			objectivePanel.Close();
			objectiveShowing = false;

			if (CommandedCharacter.Controllable) {
				selectionPanel.Diactivate();
			}
			base.EndState ();
		}

		void SelectCommand (WarCommand CommandSelected)
		{
			// Unsubscribed first so one selection is handled once. The chosen button is
			// remembered, indexing CommandButton by the command's enum value, so menu focus
			// returns there.
			WarCommandController.WarCommandSelected -= SelectCommand;
			if (CommandedCharacter.Controllable) {
				selectionPanel.LastActive = WarCommandController.CommandButton [(int)CommandSelected].CommandButton.gameObject;
			}

			if (CommandSelected == WarCommand.EndTurn) {
				WaitEndOfFrameToEnd (EndTurn);
				return;
			}

			// If the character has not rotated this turn, rotation runs first and ends in
			// ChangeToDefend or cancels back to Command.
			if (CommandSelected == WarCommand.Defend) {
				if (!WarInfo.TurnController.CurrentTurnState.rotated){
					WaitEndOfFrameToEnd (ChangeToRotateDefend);
					return;
				}

				EndState ();
				WaitEndOfFrameToEnd (ChangeToDefend);
				return;
			}
			if (CommandSelected == WarCommand.Arcana) {
				EndState ();
				WaitEndOfFrameToEnd (ChangeToArcana);
				return;
			}
			// Move and Attack switch at once with ChangeState(..., true) instead of through
			// WaitEndOfFrameToEnd.
			if (CommandSelected == WarCommand.Move) {
				EndState ();
				WarInfo.StateController.ChangeState (WarStateEnum.ChooseMove, true);
				return;
			}
			if (CommandSelected == WarCommand.Attack) {
				EndState ();
				WarInfo.StateController.ChangeState (WarStateEnum.ChooseAttack, true);
				return;
			}
		}

		/// <summary>
		/// Order: health buff, base recovery, outpost recovery, then paralysis; only after these is
		/// input unblocked and a command taken.
		/// </summary>
		IEnumerator OnStartDebuffAnimation ()
		{
			// CHECK BUFF, DOT
			WarBuff StartHealthBuff = CommandedCharacter.BuffHandler.ActiveBuffs.Find (x => x.Type == WarBuffType.HealthModifier);
			WarBuff StartParaBuff = CommandedCharacter.BuffHandler.ActiveBuffs.Find (x => x.Type == WarBuffType.ActionSkipper);

			// Both buffs are looked up before StartTurn, so the checks below use the buffs active
			// when the turn began.
			CommandedCharacter.StartTurn ();

			if (StartHealthBuff != null) {
				yield return HalfSecondWait;
				WarInfo.CharacterPanelController.CharacterBuffPopup (CommandedCharacter, StartHealthBuff.GetPopup (), StartHealthBuff.popupColor, false);
				WarInfo.CharacterPanelController.CharacterCharged(WarInfo.TurnController.PlayedCharacter.FactionType);
				yield return OneHalfSecondWait;
				// A character killed by its health buff ends the turn through TurnCharacterDead,
				// skipping the rest.
				if (WarInfo.TurnController.PlayedCharacter.Health.Value <= 0f) {
					TurnCharacterDead ();
					yield break;
				}
				// A health buff with no duration left is removed after this tick.
				if (StartHealthBuff.duration == 0) {
					CommandedCharacter.BuffHandler.RemoveBuff (StartHealthBuff);
				}
			}

			// An own base heals 6.5% of max health and 10% of max troops when either is below max:
			// 200 health and 50 troops give +13 and +5.
			if (CommandedCharacter.CurrentGrid.ParentGrid.Type == GridTypeEnum.Base && CommandedCharacter.CurrentGrid.ParentGrid.OutpostOwner == CommandedCharacter.FactionType) {
				if (CommandedCharacter.Health.Value < CommandedCharacter.Health.MaxValue || CommandedCharacter.Troops < CommandedCharacter.MaxTroops) {
					yield return HalfSecondWait;
					WarInfo.CharacterPanelController.CharacterBuffPopup (CommandedCharacter, CalberixBackend.Instance.GetLanguageData ("L_Recovered", true), Color.green, false);
					CommandedCharacter.IncreaseHealth (Mathf.RoundToInt(0.065f * CommandedCharacter.Health.MaxValue), true);
					CommandedCharacter.IncreaseTroops (Mathf.RoundToInt(0.1f * CommandedCharacter.MaxTroops));
					WarInfo.CharacterPanelController.CharacterCharged(WarInfo.TurnController.PlayedCharacter,true);
					yield return OneHalfSecondWait;
				}
			}

			// An own outpost gives 4% and 6% instead: the same 200 and 50 give +8 and +3.
			if (CommandedCharacter.CurrentGrid.ParentGrid.Type == GridTypeEnum.Outpost && CommandedCharacter.CurrentGrid.ParentGrid.OutpostOwner == CommandedCharacter.FactionType) {
				if (CommandedCharacter.Health.Value < CommandedCharacter.Health.MaxValue || CommandedCharacter.Troops < CommandedCharacter.MaxTroops) {
					yield return HalfSecondWait;
					WarInfo.CharacterPanelController.CharacterBuffPopup (CommandedCharacter, CalberixBackend.Instance.GetLanguageData ("L_Recovered", true), Color.green, false);
					CommandedCharacter.IncreaseHealth (Mathf.RoundToInt(0.04f * CommandedCharacter.Health.MaxValue), true);
					CommandedCharacter.IncreaseTroops (Mathf.RoundToInt(0.06f * CommandedCharacter.MaxTroops));
					WarInfo.CharacterPanelController.CharacterCharged(WarInfo.TurnController.PlayedCharacter,true);
					yield return OneHalfSecondWait;
				}
			}

			if (StartParaBuff != null) {
				if (StartParaBuff.duration > 0) { // PARALYZED
					yield return HalfSecondWait;
					WarInfo.CharacterPanelController.CharacterBuffPopup (CommandedCharacter, StartParaBuff.GetPopup (), StartParaBuff.popupColor, false);
					yield return OneHalfSecondWait;
					// Ends the turn through the normal command route; blockInput stays set, so no
					// input is read meanwhile.
					SelectCommand (WarCommand.EndTurn);
					yield break;
				} else {
					CommandedCharacter.BuffHandler.RemoveBuff (StartParaBuff);	// NOT PARALYZED USE IT UP
				}
			}

			blockInput = false;
			if (WarInfo.TurnController.PlayedCharacter.Controllable) {
				PreparePlayerUI ();
			} else {
				// The AI waits 0.2 s in fast mode and 0.5 s otherwise before deciding.
				if (WarInfo.StateController.isFasten) {
					yield return new WaitForSeconds (0.2f);
				} else {
					yield return HalfSecondWait;
				}
				WarCommand aiCommand = WarInfo.AIBrain.SetBasicDecision (WarInfo.TurnController.PlayedCharacter);
				SelectCommand (aiCommand);
			}		
		}

		IEnumerator WaitAISetCommand ()
		{
			// 0.1 s in fast mode or when the character is hidden, 0.2 s otherwise.
			if (WarInfo.StateController.isFasten || !WarInfo.TurnController.PlayedCharacter.isVisible()) {
				yield return new WaitForSeconds (0.1f);
			} else {
				yield return new WaitForSeconds (0.2f);
			}
			WarCommand aiCommand = WarInfo.AIBrain.SetBasicDecision (WarInfo.TurnController.PlayedCharacter);
			SelectCommand (aiCommand);
		}

		void PreparePlayerUI ()
		{
			WarCommandController.WarCommandSelected += SelectCommand;
			WarCommandController.SetActive (true);
			// With no AC left, focus starts on the button at index 4 instead of the remembered
			// one.
			if (WarInfo.TurnController.PlayedCharacter.AC == 0) {
				selectionPanel.LastActive = WarCommandController.CommandButton [4].CommandButton.gameObject;
			}
			selectionPanel.Activate ();
		}

		void EndTurn ()
		{
			// Does nothing if the played character's turn has not started.
			if (!WarInfo.TurnController.PlayedCharacter.turnStarted) {
				return;
			}

			selectionPanel.LastActive = WarCommandController.CommandButton [0].CommandButton.gameObject;
			if (WarInfo.TurnController.PlayedCharacter.FactionType == WarFaction.Ally) {
				WarInfo.CharacterPanelController.HideAllyPanel ();
			} else {
				WarInfo.CharacterPanelController.HideEnemyPanel ();
			}

			EndState ();
			WarInfo.TurnController.PlayedCharacter.EndTurn ();
			WarInfo.TurnController.EndCharacterTurn ();

			// End-of-turn scenarios run first; their StateEnd starts the next turn.
			WarInfo.StateController.ChangeState (WarStateEnum.WarSpecialEvent, false);
			WarSpecialEventState tempState = (WarSpecialEventState) WarInfo.StateController.CurrentState.State;
			tempState.ScenarioTrigger = ScenarioTriggerType.EndGameTurn;
			tempState.StateEnd = NewTurnCommand;
			WarInfo.StateController.StartState ();
		}

		/// <summary>
		/// objectiveShowing mirrors the panel, since one button both opens and closes it.
		/// </summary>
		void ToggleObjective(){
			if (!objectiveShowing) {
				objectivePanel.Open ();
				objectiveShowing = true;
			} else {
				objectivePanel.Close ();
				objectiveShowing = false;
			}
		}

		void ChangeToRotateDefend(){
			EndState ();
			WarInfo.StateController.ChangeState (WarStateEnum.Rotation, false);
			RotationState tempState = (RotationState) WarInfo.StateController.CurrentState.State;
			tempState.FocusedCharacter = WarInfo.TurnController.PlayedCharacter;
			tempState.OnCancelEvent = ChangeToCommand;
			WarInfo.StateController.CurrentState.State.StateEnd = ChangeToDefend;
			WarInfo.StateController.StartState ();
		}

		void ChangeToRoaming(){
			WarInfo.CharacterPanelController.HideAllyPanel ();
			EndState ();
			WarInfo.StateController.ChangeState (WarStateEnum.Roaming, false);
			RoamingState tempState = (RoamingState) WarInfo.StateController.CurrentState.State;
			// Roaming starts on the character's grid and returns to Command when it ends.
			tempState._currentGrid = WarInfo.TurnController.PlayedCharacter.CurrentGrid.ParentGrid;
			WarInfo.StateController.CurrentState.State.StateEnd = ChangeToCommand;
			WarInfo.StateController.StartState ();
		}

		void ChangeToCheckTurn(){
			EndState ();
			WarInfo.StateController.ChangeState (WarStateEnum.CheckTurn, false);
			CheckTurnState tempState = (CheckTurnState)WarInfo.StateController.CurrentState.State;
			// The turn check is started with newIdx set to 0.
			tempState.newIdx = 0;
			WarInfo.StateController.StartState ();
		}

		/// <summary>
		/// Death at turn start: end-of-turn scenarios first, then the dead check with this
		/// character as attacker and no attacked characters, then the next turn.
		/// </summary>
		void TurnCharacterDead(){
			EndState ();
			WarInfo.TurnController.PlayedCharacter.EndTurn ();
			WarInfo.TurnController.EndCharacterTurn ();

			WarInfo.StateController.ChangeState (WarStateEnum.WarSpecialEvent, false);
			WarSpecialEventState tempState = (WarSpecialEventState) WarInfo.StateController.CurrentState.State;
			WarCommandController.SetActive (false);
			selectionPanel.LastActive = WarCommandController.CommandButton [0].CommandButton.gameObject;
			tempState.ScenarioTrigger = ScenarioTriggerType.EndGameTurn;
			tempState.StateEnd = ToCheckDead;
			WarInfo.StateController.StartState ();
		}

		/// <summary>
		/// Unlike the dead-check chain in the move animation state, no post-dead scenario check
		/// follows here.
		/// </summary>
		void ToCheckDead(){
			WarInfo.StateController.ChangeState (WarStateEnum.CheckChracterDead, false);
			CheckDeadState tempState = (CheckDeadState) WarInfo.StateController.CurrentState.State;
			tempState.AttackingCharacter = new List<WarCharacter> (){	WarInfo.TurnController.PlayedCharacter	};
			tempState.AttackedCharacter = new List<WarCharacter> ();
			WarInfo.StateController.CurrentState.State.StateEnd = NewTurnCommand;
			WarInfo.StateController.StartState ();
		}

		void NewTurnCommand ()
		{
			WarInfo.TurnController.StartNewTurn ();
			WarInfo.StateController.ChangeState (WarStateEnum.Command,true);
		}

		void ChangeToCommand ()
		{
			WarInfo.StateController.ChangeState (WarStateEnum.Command,true);
		}

		void ChangeToArcana ()
		{
			WarInfo.StateController.ChangeState (WarStateEnum.ChooseArcana,true);
		}

		/// <summary>
		/// Focus is reset to the first command button so the next Command menu opens there.
		/// </summary>
		void ChangeToDefend ()
		{
			selectionPanel.LastActive = WarCommandController.CommandButton [0].CommandButton.gameObject;
			WarInfo.StateController.ChangeState (WarStateEnum.Defend,true);
		}
	}
}
