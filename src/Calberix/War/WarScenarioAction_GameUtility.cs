using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Calberix.War {
    #region WarScenarioAction_GameUtility
    public class WarScenarioAction_GameUtility : WarScenarioAction
    {
        public enum WarUtilityType {
            /// <summary>
            /// Only the fields that belong to the chosen UtilityType are read. The other fields are
            /// ignored.
            /// </summary>
            Dialogue,//Starts ARDU dialogue with state camera focused at scene. After Dialogue is finished, board interactible & currentChar updating resumes.
            UpdateScenario,//Ends current scenario and passes the next scenario
            ObjectivePopup,//Pops a bubble with texts from the objectivePopup prefab. Can take params to tell what the objective is and if its an update.
            Reward,
            WarEnd//Ends war either immediatly or play sequence before
        }

        public WarUtilityType UtilityType;

        /*Utility types parameter. Set according to what utility Type is present*/
        public string DialogueName;
        
        //Utility types parameter. Set according to what utility Type is present, multiple is present.
        public List<string> ActivatedScenarioID;
        public List<string> DeactivatedScenarioID;

        //Utility types parameter. Set according to what utility Type is present. Set to 'true' only when update is given.
        public bool isUpdate;

        //Utility types parameter. Return popup with (New Objective / Completed Objective) + param objective
        public string Objective;

        //Battle Reward parameter. Set according to what utility Type is present
        public List<VectorStringInteger> RewardList;
        public bool IsVictory;

        private bool isFinish;
        private WaitForSeconds wait;

        private bool itemTaken;

        public WarScenarioAction_GameUtility() {

        }

        public override IEnumerator DoAction()
        {
            if(UtilityType == WarUtilityType.Dialogue) {
                WarInfo.WarUIController.DiactivateTopPanel();

                wait = new WaitForSeconds(0.1f);
                isFinish = false;
                SetWarMainUI(0, true);

                CalberixUtility.StartDialogue(DialogueName);

                Cursor.visible = GameSetting.MouseSupport;
                GameSetting.MouseCompeleteDisable = true;

                // The dialogue blocks the coroutine until a DialogWindowClosed event sets
                // isFinish. Mouse control is restored in Finish.
                EventManager.Instance.AddListener<DialogWindowClosed>(Finish);

                while (!isFinish) {
                    yield return wait;
                }

                EventManager.Instance.RemoveListener<DialogWindowClosed>(Finish);
            } else if (UtilityType == WarUtilityType.UpdateScenario) {

                // Activation is prepared first, and then the update receives both the activated
                // and the deactivated IDs.
                WarInfo.ScenarioController.PrepareScenarioActivation(ActivatedScenarioID);
                WarInfo.ScenarioController.PrepareScenarioUpdate(ActivatedScenarioID, DeactivatedScenarioID);
                yield return null;
                
            } else if (UtilityType == WarUtilityType.ObjectivePopup) {
                
                SetWarMainUI(0, true);
                WarInfo.WarUIController.ObjectivePopup.ShowText(isUpdate, Objective);
                bool finish = false;
                // The popup stays up until Confirm is pressed. The check runs after a yield, so a
                // press in the same frame that opened the popup does not close it.
                while (finish == false)
                {
                    yield return null;
                    if (Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm"))
                    {
                        finish = true;
                    }
                }
                WarInfo.WarUIController.ObjectivePopup.CloseText();

                // This 0.6 second wait lets the close animation play before the next action
                // starts.
                yield return new WaitForSeconds(0.6f);
            }
            else if(UtilityType == WarUtilityType.Reward) {
                SetWarMainUI(0, true);
                itemTaken = false;
                // Waiting one frame before raising the chest event separates it from whatever
                // input opened it.
                yield return new WaitForEndOfFrame();
                WwiseManager.Instance.PlaySFX(WwiseManager.WorldFX.Treasure);
                // The listener removes itself in ConfirmedTakenItem, so the rewards are handed out
                // once per chest.
                EventManager.Instance.AddListener<TreasureChestEndEvent>(ConfirmedTakenItem);
                EventManager.Instance.TriggerEvent(new TreasureChestEvent(RewardList));
                while (!itemTaken) {
                    yield return null;
                }
            }
            else if(UtilityType == WarUtilityType.WarEnd) {
                SetWarMainUI(0, false);
                WarInfo.StateController.WarFinished = true;
                // The current state's end callback is cleared before the state change, so the old
                // state cannot chain into another state after the war ends.
                WarInfo.StateController.CurrentState.State.StateEnd = null;
                WarInfo.StateController.ChangeState(WarStateEnum.WarEnd, false);
                var endState = (WarInfo.StateController.CurrentState.State as EndWarState);
                endState.isVictory = IsVictory;
                endState.StateEnd = null;
                endState.StartState();
                yield return null;
            }
        }

        private void Finish(DialogWindowClosed e)
        {
            Cursor.visible = false;
            GameSetting.MouseCompeleteDisable = false;
            isFinish = true;
        }

        private void ConfirmedTakenItem(TreasureChestEndEvent e) {

            EventManager.Instance.RemoveListener<TreasureChestEndEvent>(ConfirmedTakenItem);
            foreach (var item in RewardList) {
                // The reward entries map item id to count in x and y. An item that resolves to
                // null is skipped.
                Item obj = CalberixBackend.Instance.ItemData[item.x];
                if (obj != null) {
                    PartyManager.Instance.Inventory.AddItems(obj, item.y);
                }
            }
            // Unity's overloaded null check means the wait is not released if this component was
            // destroyed while the chest was open.
            if (gameObject != null) {
                itemTaken = true;
            }
        }
    }
    #endregion
}
