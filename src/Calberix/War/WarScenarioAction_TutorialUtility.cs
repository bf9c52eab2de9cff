/*
 * Runs one tutorial step chosen by UtilityType: waiting for a named tutorial popup to close,
 * forcing the next turn order, restricting the command state to one command, or showing a war tip
 * until Confirm is pressed. The popup and tip steps hold the scenario's action sequence until the
 * player finishes them; the other two finish on their first step.
 */
using System.Collections;
using UnityEngine;

namespace Calberix.War {
    #region WarScenarioAction_TutorialUtility
    public class WarScenarioAction_TutorialUtility : WarScenarioAction
    {
        public enum WarTutorialUtilityType
        {
            UIPopup,//Pops a normal popup for in-game tutorial stuffs! Might made a special tutorial popup prefab if text, images, videos styling is different from your usual popup!
            ChangeTurn,//Changes the order of the next character who turn comes up according to the given list.
            /// <summary>
            /// Uses NextCommand.
            /// </summary>
            LimitCommand,
            /// <summary>
            /// Uses TipKeyShown.
            /// </summary>
            ShowSkillTip,
        }

        public WarTutorialUtilityType UtilityType;

        /*Utility types parameter. Set according to what utility Type is present*/
        //UIPopup
        public string PopupTutorialName;

        //NewTurn
        public System.Collections.Generic.List<string> NewTurnCharacters;

        public WarCommand NextCommand;
        /// <summary>
        /// Cleared by HandleOnEndPopUp to release the popup wait loop.
        /// </summary>
        private bool waitPopupFinish;

        public string TipKeyShown;

        public WarScenarioAction_TutorialUtility() {

        }

        public override IEnumerator DoAction()
        {
            if(UtilityType == WarTutorialUtilityType.UIPopup) {
                waitPopupFinish = true;
                PopUpUI.CallTutorialPopUp(PopupTutorialName);
                PopUpUI.OnEndPopUp += HandleOnEndPopUp;
                Cursor.visible = GameSetting.MouseSupport;
                GameSetting.MouseCompeleteDisable = true;
                while (waitPopupFinish) {
                    yield return null;
                }
            }
            
            if(UtilityType == WarTutorialUtilityType.ChangeTurn) {
                System.Collections.Generic.List<WarCharacter> fastenedCharacter = new System.Collections.Generic.List<WarCharacter>();
                // Characters are resolved in list order, and that order is what FastenTurn
                // receives.
                for (int i = 0; i < NewTurnCharacters.Count; ++i) {
                    fastenedCharacter.Add(WarInfo.WarParticipant.getWarCharacterFromUniqueID(NewTurnCharacters[i]));
                }
                WarInfo.TurnController.FastenTurn(fastenedCharacter);
            }
            // UtilityType is a single value, so at most one of these branches runs.
            if(UtilityType == WarTutorialUtilityType.LimitCommand) {
                // The Command state is looked up among all states, not the current one, so the
                // limit is set even while another state is active.
                var commandState = (System.Array.Find(WarInfo.StateController.WarStates, x => x.StateEnum == WarStateEnum.Command).State as CommandState);
                commandState.WarCommandController.LimitedCommand = NextCommand;
            } else if(UtilityType == WarTutorialUtilityType.ShowSkillTip) {
                SetWarMainUI(1, true);
                var ShownTip = WarDB._Instance.WarTips.Find(x => x.Key.Equals(TipKeyShown));

                // An unknown key skips the whole tip display and its wait.
                if(ShownTip != null) {
                    WarInfo.WarUIController.SkillTip.ShowTip(ShownTip);
                    // Records a world fact named from the tip key with value 1.
                    PartyManager.Instance.WorldInfo.NewFact("WarTip-" + ShownTip.Key, 1);
                    bool finish = false;
                    while (finish == false)
                    {
                        // Yielding before the check means a Confirm press on the frame the tip
                        // opens does not close it at once.
                        yield return null;
                        if (Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm"))
                        {
                            finish = true;
                        }
                    }
                    WarInfo.WarUIController.SkillTip.CloseTip();

                    yield return new WaitForSeconds(0.6f);
                }
            }
        }

        /// <summary>
        /// The choice argument is ignored; any end of the popup hides the cursor, re-enables the
        /// mouse and releases the wait in DoAction.
        /// </summary>
        void HandleOnEndPopUp (bool choice = true) {
            Cursor.visible = false;
            GameSetting.MouseCompeleteDisable = false;
            waitPopupFinish = false; 
        }
    }
    #endregion
}
