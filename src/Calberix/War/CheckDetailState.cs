/*
 * Shows detail panels for the characters on a grid, or for a single character when no grid is set.
 * The player can then open the passive and arcana buttons. StartState fills one panel per
 * character and switches off spare panels. Confirm enables buttons on the last used panel and
 * limits the legend to back; Cancel leaves that sub-mode, or ends the state when no buttons are
 * active. EndState hides the panels, restores the faction's side panel and calls StateEnd, which
 * the caller must set first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Calberix.GameSettings;

using DG.Tweening;

using UnityEngine;
using UnityEngine.EventSystems;

namespace Calberix.War
{
    public class CheckDetailState : WarState
    {
        
        public GeneralDetailPanel[] panel;

        public Grid GridInCheck;
        public WarCharacter CharacterInCheck;

        List<WarCharacter> charactersInGrid;

        /// <summary>
        /// True while the passive and arcana buttons are active; it decides what Cancel does.
        /// </summary>
        bool isCheckingDetail = false;

        public override void StartState()
        {
            base.StartState();

            // A null grid means a single character is shown, as CheckTurnState requests.
            if (GridInCheck == null)
            {
                charactersInGrid = new List<WarCharacter>() { CharacterInCheck };
            }
            else
            {
                charactersInGrid = GridInCheck.GetCharacterInsideGrid();
            }

            isCheckingDetail = false;

            // The first character's faction decides which side panel to hide, so the list must not
            // be empty.
            if (charactersInGrid[0].FactionType == WarFaction.Ally)
            {
                WarInfo.CharacterPanelController.HideAllyPanel();
            }
            else
            {
                WarInfo.CharacterPanelController.HideEnemyPanel();
            }

            for (int i = 0; i < panel.Length; i++)
            {
                // With 2 characters and 3 panels, panels 0 and 1 are filled and panel 2 is
                // switched off. Characters past the panel count get no panel.
                if (i < charactersInGrid.Count)
                {
                    if (!panel[i].gameObject.activeInHierarchy)
                    {
                        panel[i].gameObject.SetActive(true);
                    }
                    
                    panel[i].SetPanel(charactersInGrid[i]);
                    panel[i].Show();
                    
                }
                else
                {
                    if (panel[i].gameObject.activeInHierarchy)
                    {
                        panel[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        public override void UpdateState()
        {
            base.UpdateState();

            if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm") && !isCheckingDetail)
            {
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Confirm);
                isCheckingDetail = true;
                CheckPassiveAndArcana();
            }

            if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Cancel"))
            {
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cancel);
                if (!isCheckingDetail)
                {
                    // Cancel with no buttons active leaves the state; with buttons active it only
                    // returns to the panel view.
                    EndState();
                }
                else
                {
                    isCheckingDetail = false;
                    EndCheckDetail();
                }
            }
        }

        public override void EndState()
        {
            for (int i = 0; i < charactersInGrid.Count; i++)
            {
                // Indexed by character count, so there must be at least as many panels as
                // characters.
                panel[i].Hide();
            }

            if (charactersInGrid[0].FactionType == WarFaction.Ally)
            {
                WarInfo.CharacterPanelController.ShowPanel(WarFaction.Ally);

            }
            else
            {
                // Any non-ally faction restores the Enemy1 side panel.
                WarInfo.CharacterPanelController.ShowPanel(WarFaction.Enemy1);
            }

            StateEnd();
        }

        void OnDisable()
        {
            if (charactersInGrid != null)
            {
                for (int i = 0; i < charactersInGrid.Count; i++)
                {
                    panel[i].InstantHide();
                }
            }
        }

        void CheckPassiveAndArcana()
        {
            WarInfo.StateController.LegendController.SwitchToBackOnly();
            // Buttons go only on the last filled panel, for example panel 1 when two characters
            // are shown.
            panel[charactersInGrid.Count - 1].InitAndActivateButtons();
        }

        void EndCheckDetail()
        {
            WarInfo.StateController.LegendController.SwitchActiveLegend(WarStateEnum.CheckDetail);

            for (int i = 0; i < charactersInGrid.Count; i++)
            {
                panel[i].DeactivateButtons();
            }

            // Clears the UI selection so no deactivated button stays selected.
            EventSystem.current.SetSelectedGameObject(null);
        }

    }
}
