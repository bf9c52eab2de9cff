/*
 * Closes a war once the outcome is known: hides the main UI, sends an analytics event, and plays a
 * victory or defeat animation. When that animation reports its end, the matching handler clears
 * the end screen and ends this state. Victory records skirmish completion or, outside a skirmish,
 * waits for the reward chest to be taken before leaving for the world or a sequence. Defeat offers
 * a popup to retry the same war or give up.
 */
namespace Calberix.War {
    #region Using

    using System.Collections;
    using System.Collections.Generic;

    using UnityEngine;
    using UnityEngine.Analytics;
    using UnityEngine.UI;

    using Calberix.GameSettings;
    using Pathfinding.Serialization.JsonFx;

    #endregion

    public class EndWarState : WarState {

        #region Public Methods

        [SerializeField]
        private Animator WarEndAnimator;

        public bool isVictory;

        [SerializeField]
        private Image WarFader;

        [SerializeField]
        private Image WarEndImage;

        private bool rewardTaken = false;

        private Dictionary<string, object> analyticDictionary = new Dictionary<string, object>();

        public override void StartState() {
            WarInfo.WarUIController.MainUI.alpha = 0;
            AnalyticWarData(isVictory, ref analyticDictionary);
            if(isVictory) {
                // Each outcome subscribes its own handler, which unsubscribes itself on the first
                // WarAnimationEndEvent so the end logic runs once.
                EventManager.Instance.AddListener<WarAnimationEndEvent>(EndWarAnimation);
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.Win_Fanfare);
                WarEndAnimator.Play("War End Victory", 0);
			} else {
                EventManager.Instance.AddListener<WarAnimationEndEvent>(EndWarGameOver);
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Lose_Fanfare);
                WarEndAnimator.Play("War End Lose", 0);
            }
            base.StartState();
        }

        private void EndWarAnimation(WarAnimationEndEvent e) {
            WarFader.color = new Color(0f,0f,0f,0f);
            WarEndImage.sprite = null;
            WarEndImage.color = new Color(1f,1f,1f,0f);
            EventManager.Instance.RemoveListener<WarAnimationEndEvent>(EndWarAnimation);
            EndState();
            // A skirmish victory is stored both as an achievement and as a world fact keyed by the
            // war ID.
            if(WarInfo.WarParticipant.Skirmish != null) {
                PartyManager.Instance.AchievementData.AddWarSkirmishCompleted(WarInfo.CurrentWarID, true);
                PartyManager.Instance.WorldInfo.NewFact("SkirmishComplete " + WarInfo.CurrentWarID, 1);
            }
            StartCoroutine(WaitForInput());
        }
        private IEnumerator WaitForInput() {
            // Only a non-skirmish victory gets a reward; the coroutine polls each frame until
            // ConfirmedTakenItem sets rewardTaken, so nothing below runs before the chest is
            // closed.
            if (isVictory && WarInfo.WarParticipant.Skirmish == null) {
                rewardTaken = false;
                yield return new WaitForEndOfFrame();
                WwiseManager.Instance.PlaySFX(WwiseManager.WorldFX.Treasure);
                EventManager.Instance.AddListener<TreasureChestEndEvent>(ConfirmedTakenItem);
                EventManager.Instance.TriggerEvent(new TreasureChestEvent(WarInfo.ScenarioController.WarReward));
                while (!rewardTaken) {
                    yield return null;
                }
            }
            WwiseManager.Instance.StopBG();
            // CurrentWarID is cleared only after the skirmish fact has used it.
            WarInfo.CurrentWarID = string.Empty;
            var transData = WarInfo.TransData;
            Cursor.visible = GameSetting.MouseSupport;
            GameSetting.MouseCompeleteDisable = true;
            // The destination follows TransData: a world trip passes TransData only when it names
            // a dialog or destination, otherwise null is passed. Any other AfterFinishedGoTo value
            // causes no scene change here.
            if (transData.AfterFinishedGoTo == GameplayType.World) {
                if (transData.WorldDialogName != string.Empty || transData.WorldDestination != string.Empty) {
                    WorldSceneManager.TransToWorld(transData, true);
                } else {
                    WorldSceneManager.TransToWorld(null, true);
                }
            } else if(transData.AfterFinishedGoTo == GameplayType.Sequence) {
                WorldSceneManager.TransNonWorldToSequence(transData.SequenceName, true);
            }

        }

        private void EndWarGameOver(WarAnimationEndEvent e) {
            WarFader.color = new Color(0f,0f,0f,0f);
            WarEndImage.sprite = null;
            WarEndImage.color = new Color(1f,1f,1f,0f);
            EventManager.Instance.RemoveListener<WarAnimationEndEvent>(EndWarGameOver);
            EndState();
            WwiseManager.Instance.StopBG();

            // Yes retries and No gives up; the war ID is still set at this point, which RetryWar
            // needs to reload the same war.
            PopUpUI.CallChoicePopUp(CalberixBackend.Instance.GetLanguageData("MG-000005"),
                new PopUpUI.YesChoicePopUp(RetryWar),
                new PopUpUI.NoChoicePopUp(BackToTitleScene));
        }

        private void BackToTitleScene()
		{
			WarInfo.CurrentWarID= string.Empty;
			// Giving up in a skirmish tags TransData with the EndLose message and leaves the same
			// way a victory does; a normal war goes back to the title scene.
			if (WarInfo.WarParticipant.Skirmish != null) {
				var transData = WarInfo.TransData;
				transData.Message = "EndLose";
				if (transData.AfterFinishedGoTo == GameplayType.World) {
					if (transData.WorldDialogName != string.Empty || transData.WorldDestination != string.Empty) {
						WorldSceneManager.TransToWorld(transData, true);
					} else {
						WorldSceneManager.TransToWorld(null, true);
					}
				} else if (transData.AfterFinishedGoTo == GameplayType.Sequence) {
					WorldSceneManager.TransNonWorldToSequence(transData.SequenceName, true);
				}
			} else {
				SceneManager.SwitchScene("TitleScene");
			}
		}
        private void RetryWar() {
            var transData = WarInfo.TransData;
            WwiseManager.Instance.StopAll();
            WorldSceneManager.TransNonWorldToWar(WarInfo.CurrentWarID, transData, true);
        }

        /// <summary>
        /// Adds each reward entry's item, looked up by its x ID, in the y count; entries whose item
        /// is null are skipped.
        /// </summary>
        private void ConfirmedTakenItem(TreasureChestEndEvent e) {
			EventManager.Instance.RemoveListener<TreasureChestEndEvent>(ConfirmedTakenItem);
			List<VectorStringInteger> items = WarInfo.ScenarioController.WarReward;
			for (int i = 0; i < items.Count; i++) {
				Item tempItem = CalberixBackend.Instance .ItemData[items[i].x];
				if (tempItem != null) {
					PartyManager.Instance.Inventory.AddItems(tempItem, items[i].y);
				}
			}
			// rewardTaken is only set while this state's GameObject still exists.
			if (gameObject != null) {
				rewardTaken = true;
			}
        }

        /// <summary>
        /// Example: a win records WarID, the active ally count, the remaining enemies and the total
        /// unit turns under War.Won. The dictionary is then cleared so the next call starts empty.
        /// </summary>
        private void AnalyticWarData(bool isVictory, ref Dictionary<string, object> dict) {
            dict["WarID"] = WarInfo.CurrentWarID;
            dict["CurrentAllyCount"] = WarInfo.WarParticipant.ParticipantCondition.AllyCondition.ActiveUnits.Count;
            dict["RemainingEnemyCount"] = WarInfo.WarParticipant.ParticipantCondition.GetEnemyRemainingCount();
            dict["TotalTurns"] = WarInfo.TurnController.GetTotalUnitTurn();
            if(isVictory) {
                Analytics.CustomEvent("War.Won", dict);
            } else {
                Analytics.CustomEvent("War.Lost", dict);
            }
            dict.Clear();
        }
        #endregion Public Methods
    }
}
