/*
 * Shows queued battle trigger labels as popups, one at a time, and sets allTriggersShown once the
 * queue is empty. Callers queue text with AddTriggeredEffect, call StartShowingTriggers and then
 * poll the flag. Each ShowTriggeredEffects call plays the popup animation for the oldest entry and
 * removes it; a call on an empty queue sets the flag and hides the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Calberix.War 
{
    public class WarBattleTriggersHandler : MonoBehaviour
    {
        public static WarBattleTriggersHandler Instance;

        List<string> battleEffectTriggered;

        WaitForSeconds wait = new WaitForSeconds(0.1f);

        Animator triggeredAnimation;
        public Text ShownTriggeredText;
        public bool allTriggersShown;

        /// <summary>
        /// Instance points at the handler enabled most recently, and it is null while that handler
        /// is disabled.
        /// </summary>
        private void OnEnable()
        {
            Instance = this;

            ShownTriggeredText.font = CalberixBackend.Instance.FindFont(ShownTriggeredText.font, true);
        }

        private void OnDisable()
        {
            Instance = null;
        }

        private void Start()
        {
            battleEffectTriggered = new List<string>();
            triggeredAnimation = GetComponent<Animator>();
        }

        public void AddTriggeredEffect(string battleTriggerText) //A queue and coroutine might be a better looking way to do so 
        {
            battleEffectTriggered.Add(battleTriggerText);
        }

        /// <summary>
        /// Clears the flag first, so pollers wait even when the queue was emptied earlier.
        /// </summary>
        public void StartShowingTriggers()
        {
            allTriggersShown = false;
            ShowTriggeredEffects();
        }

        public void ShowTriggeredEffects() //Use in WarBattleHandler to trigger the show
        {
            if (battleEffectTriggered.Count > 0)
            {
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Pop_Up_Attack);
                triggeredAnimation.Play("BattleTriggerPlay", 0);
                // Text is shown in lower case.
                ShownTriggeredText.text = battleEffectTriggered[0].ToLower();
                battleEffectTriggered.RemoveAt(0);
            }
            else
            {
                allTriggersShown = true;
                GetComponent<CanvasGroup>().alpha = 0;
            }
        }

        /// <summary>
        /// Queues one text and waits until the whole queue is empty, including entries queued
        /// earlier.
        /// </summary>
        public IEnumerator ShowPopup(string text)
        {
            WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Pop_Up_Attack);
            battleEffectTriggered.Add(text);
            allTriggersShown = false;
            ShowTriggeredEffects();

            while (!allTriggersShown)
            {
                yield return wait;
            }
        }
    }
}
