/*
 * Lets the player browse the turn-order cards and inspect the character behind each. StartState
 * hides the current turn card and the highlighted card, then places the Pointer, a copy of that
 * card with a faction frame, in its slot and shows the character's panel. Horizontal input only
 * records a target in newIdx. The move happens in ChangeHighlightedCard on a frame with no
 * horizontal input, so each push of the stick moves one card. Confirm opens the detail state with
 * a callback that returns here; Cancel restores the cards and returns to command, resetting both
 * indexes to 0.
 */
using Calberix.GameSettings;

using UnityEngine;

namespace Calberix.War
{
    public class CheckTurnState : WarState
    {
        /// <summary>
        /// Fetched again from the turn controller on each start.
        /// </summary>
        private CardsController cardController;

        private WarCharacter highlightedCharacter;

        /// <summary>
        /// Index into ShownCards of the card the Pointer stands in for. It is kept across
        /// re-entries, so returning from the detail view shows the same card.
        /// </summary>
        private int highlightedIdx;

        public Card Pointer;

        /// <summary>
        /// Pending target index. It is applied when the stick is released, or on the next start.
        /// </summary>
        public int newIdx;

        public override void StartState()
        {
            cardController = WarInfo.TurnController.CardController;

            cardController.CurrentTurnCard.gameObject.SetActive(false);
            // The real card is hidden while the Pointer copy occupies its slot.
            cardController.ShownCards[highlightedIdx].gameObject.SetActive(false);
            Pointer.gameObject.SetActive(true);

            Pointer.CopyCard(cardController.ShownCards[highlightedIdx]);
            var cardPosition = cardController.ShownCards[highlightedIdx].transform.parent.GetComponent<RectTransform>().anchoredPosition;

            Pointer.transform.GetComponent<RectTransform>().anchoredPosition = cardPosition;
            

            highlightedCharacter = cardController.ShownCards[highlightedIdx].CardCharacter;
            SetPointerFrame(highlightedCharacter.FactionType);
            // The pointer is drawn 140 units above the card's slot.
            Pointer.SetPosition(cardPosition + new Vector2(0, 140));

            // The map pointer is turned on only for characters that are visible.
            if (highlightedCharacter.isVisible())
            {
                EventManager.Instance.TriggerEvent(new SetPointerActive(true, false));
            }
            else
            {
                EventManager.Instance.TriggerEvent(new SetPointerActive(false, false));
            }
            
            
            WarInfo.CharacterPanelController.UpdatePanel(0, highlightedCharacter);
            WarInfo.CharacterPanelController.ShowPanel(highlightedCharacter.FactionType, 0);
            
            // Only acts if newIdx differs from highlightedIdx, such as a move still pending when
            // the detail view was opened.
            ChangeHighlightedCard();

            base.StartState();
        }

        public override void UpdateState() {
            base.UpdateState();

            float xAxis = CalberixUtility.GetAxisRawHorizontal();
            float yAxis = CalberixUtility.GetAxisRawVertical();

            if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Cancel"))
            {
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cancel);
                ChangeToCommand();
                return;
            }

            if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm"))
            {
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Confirm);
                MoveToCheckDetail();
            }
            else
            {
              // At index 0, left gives -1, which is clamped back to 0, so nothing changes. At the
              // last card, right reaches the shown count and is clamped to count - 1.
              if (xAxis != 0)
              {
                // check is left or right
                if (xAxis < 0)
                {
                  // Computed from highlightedIdx, which does not change while the stick is held,
                  // so holding never skips past one card.
                  newIdx = highlightedIdx - 1;
                  if (newIdx < 0)
                  {
                    newIdx = 0;
                  }
                }

                if (xAxis > 0)
                {
                  newIdx = highlightedIdx + 1;
                  if (newIdx == cardController.GetShownCardCount())
                  {
                    newIdx = cardController.GetShownCardCount() - 1;
                  }
                }
              }
              else
              {
                // Runs every frame with no horizontal input; it returns early unless newIdx
                // differs from highlightedIdx.
                ChangeHighlightedCard();
              }
            }
        }

        private void ChangeHighlightedCard() {

            if (newIdx == highlightedIdx) {
                return;
            }

            // The previously hidden card is shown again before the index moves.
            cardController.ShownCards[highlightedIdx].gameObject.SetActive(true);
            highlightedIdx = newIdx;


            // Clears the side panel of the previous character's faction; a null character is
            // treated as an ally.
            if (highlightedCharacter == null || highlightedCharacter.FactionType == WarFaction.Ally)
            {
                WarInfo.CharacterPanelController.HideAllyPanel();
                WarInfo.CharacterPanelController.ClearAllyPanel();
                
            } else
            {
                WarInfo.CharacterPanelController.HideEnemyPanel();
                WarInfo.CharacterPanelController.ClearEnemyPanel();
                
            }

            highlightedCharacter = cardController.ShownCards[highlightedIdx].CardCharacter;

            Pointer.CopyCard(cardController.ShownCards[highlightedIdx]);
            SetPointerFrame(highlightedCharacter.FactionType);
            
            var cardPosition = cardController.ShownCards[highlightedIdx].transform.parent.GetComponent<RectTransform>().anchoredPosition;
            Pointer.transform.GetComponent<RectTransform>().anchoredPosition = cardPosition;
            Pointer.SetPosition(cardPosition + new Vector2(0, 140));

            if (highlightedCharacter.isVisible())
            {
                EventManager.Instance.TriggerEvent(new SetPointerActive(true, false));
            } else
            {
                EventManager.Instance.TriggerEvent(new SetPointerActive(false, false));
            }

            cardController.ShownCards[highlightedIdx].gameObject.SetActive(false);

            // The camera only moves to visible characters, and never on StartState.
            if (highlightedCharacter.isVisible())
            {
                CameraToGridFocus(highlightedCharacter.transform);
            }

	        WarInfo.CharacterPanelController.UpdatePanel(0, highlightedCharacter);
            WarInfo.CharacterPanelController.ShowPanel(highlightedCharacter.FactionType);
        }

        private void ClearOpenedPanels()
        {
            if (highlightedCharacter == null || highlightedCharacter.FactionType == WarFaction.Ally)
            {
                WarInfo.CharacterPanelController.HideAllyPanel();
                WarInfo.CharacterPanelController.ClearAllyPanel();
                
            }
            else
            {
                WarInfo.CharacterPanelController.HideEnemyPanel();
                WarInfo.CharacterPanelController.ClearEnemyPanel();
                
            }
        }

        void SetPointerFrame(WarFaction faction)
        {

            Pointer.SetFrame(faction);
        }

        void CameraToGridFocus(Transform target)
        {
            EventManager.Instance.TriggerEvent(new ChangeCameraFocus(target));
        }

        void UnhighlightCards()
        {
            cardController.ShownCards[highlightedIdx].gameObject.SetActive(true);
        }

        /// <summary>
        /// Leaving for command ends the state, clears panels and puts the real cards back in place
        /// of the Pointer.
        /// </summary>
        void ChangeToCommand()
        {
            EndState();
            ClearOpenedPanels();
            UnhighlightCards();

            // Resets the indexes so the next entry from command starts at the first card.
            highlightedIdx = 0;
            newIdx = 0;
            Pointer.gameObject.SetActive(false);
            cardController.CurrentTurnCard.gameObject.SetActive(true);

            WarInfo.StateController.ChangeState(WarStateEnum.Command, true);
        }

        void MoveToCheckDetail()
        {
            // Side panels are cleared because the detail state hides and restores them itself.
            ClearOpenedPanels();

            WarInfo.StateController.ChangeState(WarStateEnum.CheckDetail, false);
            CheckDetailState state = (CheckDetailState)WarInfo.StateController.CurrentState.State;
            state.GridInCheck = null;
            state.CharacterInCheck = highlightedCharacter;
            // When the detail view ends, this state is entered again. StartState runs with the
            // same highlightedIdx, so the player returns to the same card.
            state.StateEnd = BackToCheckTurn;
            WarInfo.StateController.StartState();
        }

        void BackToCheckTurn()
        {
            WarInfo.StateController.ChangeState(WarStateEnum.CheckTurn, true);
        }
    }
}
