/*
 * Drives a list of general buttons: labels them from a candidate list, greys out deployed
 * generals, and mirrors the highlighted one into a GeneralDetailPanel. Button i stands for
 * candidate i throughout, so the candidates must not outnumber GeneralButtons. Confirming a button
 * forwards its index to the ConfirmSelection delegate. CheckPassiveAndArcana moves focus into the
 * detail panel's buttons, and EndCheckDetail moves it back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DG.Tweening;

namespace Calberix.War
{
    //Handles the Selection of Generals
    public class GeneralSelectionController : MonoBehaviour
    {
        int lastChosenIdx;

        public delegate void Selection(int idx);
        /// <summary>
        /// Receives the chosen index. SelectCharToDeploy does nothing while this delegate is unset.
        /// </summary>
        public Selection ConfirmSelection;

        public Button[] GeneralButtons;

        List<WarCharacter> _DeploymentCandidates;
        public GeneralDetailPanel detailPanel;
		/// <summary>
		/// The button last highlighted through OnSelect. CheckPassiveAndArcana and EndCheckDetail
		/// both act on it.
		/// </summary>
		[HideInInspector]
        public int highlightedIdx;

        public void OnEnable()
        {
        }

        public void InitCandidates(List<WarCharacter> characters)
        {
            _DeploymentCandidates = characters;
        }

        /// <summary>
        /// Labels one button per candidate and returns the number already deployed; for example,
        /// three candidates with one deployed returns 1. Deployed buttons get a 30% alpha
        /// background and grey text, and the rest get full alpha and white text. The colour check
        /// skips the write when the text already has the right colour.
        /// </summary>
        public int InitCandidatesButtons(List<WarCharacter> characters)
        {
            int i = 0;
            
            int curr_Deployed = 0;
            _DeploymentCandidates = characters;
            foreach (var character in _DeploymentCandidates)
            {
                var text = GeneralButtons[i].GetComponentInChildren<Text>();

                if (character.IsDeployed)
                {
                    curr_Deployed++;
                    if (text.color != Color.gray)
                    {
                        GeneralButtons[i].GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.3f);
                        text.color = Color.gray;
                    }
                }
                else
                {
                    if (GeneralButtons[i].GetComponentInChildren<Text>().color != Color.white)
                    {
                        GeneralButtons[i].GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                        text.color = Color.white;
                    }
                }
                text.font = CalberixBackend.Instance.FindFont(text.font, true);
                text.text = character.GetName();

                i++;
            }
            
            return curr_Deployed;
        }

        /// <summary>
        /// Shows the first charCount buttons and hides the rest, changing only buttons whose state
        /// differs.
        /// </summary>
        public void InitActiveGeneralButtons(int charCount)
        {
            for (int i = 0; i < GeneralButtons.Length; i++)
            {
                if (i < charCount)
                {
                    if (!GeneralButtons[i].gameObject.activeSelf)
                        GeneralButtons[i].gameObject.SetActive(true);
                }
                else
                {
                    if (GeneralButtons[i].gameObject.activeSelf)
                        GeneralButtons[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Black text marks the highlighted general, and Deselect later restores grey or white
        /// according to deployment.
        /// </summary>
        public void OnSelect(int charIdx)
        {
            WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cursor);
			highlightedIdx = charIdx;
            GeneralButtons[charIdx].GetComponentInChildren<Text>().color = Color.black;
            detailPanel.SetPanel(_DeploymentCandidates[charIdx]);
        }

        public void Deselect(int charIdx)
        {
            if (_DeploymentCandidates[charIdx].IsDeployed)
            {
                GeneralButtons[charIdx].GetComponentInChildren<Text>().color = Color.gray;
            }
            else
            {
                GeneralButtons[charIdx].GetComponentInChildren<Text>().color = Color.white;
            }
        }

        public void SelectCharToDeploy(int idx)
        {
            if (ConfirmSelection != null)
            {
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Confirm);
                lastChosenIdx = idx;
                ConfirmSelection(idx);
            }
        }

        public void CheckPassiveAndArcana()
        {
            WarInfo.StateController.LegendController.SwitchToBackOnly();
            // Disabling the button keeps it from being pressed while focus is in the detail panel.
            // Setting its text black afterwards keeps the general marked as highlighted.
            GeneralButtons[highlightedIdx].GetComponent<Button>().enabled = false;
            detailPanel.InitAndActivateButtons();
            GeneralButtons[highlightedIdx].GetComponentInChildren<Text>().color = Color.black;
        }

        /// <summary>
        /// Undoes CheckPassiveAndArcana: switches the legend back to its preparation state,
        /// re-enables the button, returns focus to it and resets the panel's buttons.
        /// </summary>
        public void EndCheckDetail()
        {
            WarInfo.StateController.LegendController.SwitchActiveLegend(WarStateEnum.Preparation);
            GeneralButtons[highlightedIdx].GetComponent<Button>().enabled = true;
            EventSystem.current.SetSelectedGameObject(GeneralButtons[highlightedIdx].gameObject);
            detailPanel.DeactivateButtons();
        }
    }
}
