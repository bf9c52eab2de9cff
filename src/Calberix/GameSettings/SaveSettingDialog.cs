/*
 * Shows a timed confirmation popup for changed settings. StartDialog raises
 * DisplayPopupOnSettingEvent(true), shows the panel, focuses the No button and starts a countdown.
 * Yes saves through SettingHandler, No reloads and reapplies the stored settings, and a countdown
 * that runs out takes the No path. Both paths stop the countdown, raise the event with false and
 * return focus to ApplySettingButton.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Calberix.GameSettings
{
    public class SaveSettingDialog : MonoBehaviour
    {
        [SerializeField] private GameObject Panel = null;
        [SerializeField] private Button NoButton = null;
        [SerializeField] private Button ApplySettingButton = null;
        [SerializeField] private int CountDownStart = 0;
        int CountDownTime = 0;
        [SerializeField] private Text TimeText = null;
        [SerializeField] GameSettingHandler SettingHandler = null;

        /// <summary>
        /// Selection waits one frame after the panel is activated.
        /// </summary>
        IEnumerator SelectButton(Button btn)
        {
            yield return null;
            btn.Select();
            yield break;
        }

        public void StartDialog()
        {
            EventManager.Instance.TriggerEvent(new DisplayPopupOnSettingEvent(true));
            CountDownTime = CountDownStart;
            Panel.SetActive(true);
            StartCoroutine(SelectButton(NoButton));
            // Started by name so StopCoroutine("SetText") can stop it; each tick starts a fresh
            // SetText by name, so the same call reaches whichever instance is live.
            StartCoroutine("SetText");
        }
        void StopCountDown()
        {
            StopCoroutine("SetText");
        }
        void CloseDialog()
        {
            EventManager.Instance.TriggerEvent(new DisplayPopupOnSettingEvent(false));
            Panel.SetActive(false);
            ApplySettingButton.Select();
        }
        public void YesButtonAction()
        {
            StopCountDown();
            SettingHandler.SaveAll();
            CloseDialog();
        }
        public void NoButtonAction()
        {
            StopCountDown();
            SettingHandler.LoadSetting();
            SettingHandler.ApplySetting();
            SettingHandler.componentHandler.SetNotMakeChange();
            CloseDialog();
        }
        IEnumerator WaitForRealSeconds(float delay)
        {
            float start = Time.realtimeSinceStartup;
            // Real time ignores Time.timeScale, so the countdown still runs while the game is
            // paused.
            while (Time.realtimeSinceStartup < start + delay)
            {
                yield return null;
            }
        }
        IEnumerator SetText()
        {

            // Example with CountDownStart 3: ticks show 3, 2, 1 and 0 a second apart, and the tick
            // that shows 0 drops the count to -1 and takes the No path at once.
            TimeText.text = CountDownTime.ToString();
            CountDownTime--;
            if (CountDownTime <= -1)
            {
                StopCountDown();
                NoButtonAction();
            }
            yield return StartCoroutine(WaitForRealSeconds(1.0f));
            StartCoroutine("SetText");
            yield break;
        }
    }
}
