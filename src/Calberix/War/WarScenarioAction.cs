/*
 * Base for scenario actions: subclasses override DoAction as a coroutine. SetWarMainUI is the
 * shared helper that fades the main war UI over one second when needed and tells the current
 * special-event state whether to show the UI when it ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Calberix.GameSettings;


namespace Calberix.War
{
    [Serializable]
    public class WarScenarioAction : MonoBehaviour
    {
        //Actions after the state. Draw new objective markers, show help box, play sfx, etc.

        public WarScenarioAction()
        {
        }

        public void SetWarMainUI(float alphaStart, bool showAtEnd)
        {
            if (alphaStart != WarInfo.WarUIController.MainUI.alpha)
            {
                WarInfo.WarUIController.MainUI.DOFade(alphaStart, 1.0f);
            }
            // Requires the active state to be a WarSpecialEventState; the cast gives null for any
            // other state.
            var specEventState = (WarInfo.StateController.CurrentState.State as WarSpecialEventState);
            specEventState.ShowUIAtEnd = showAtEnd;
        }

        public virtual IEnumerator DoAction() { yield return null; }



    }
}
