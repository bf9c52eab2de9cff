/*
 * Base for war states run by the state controller. StartState fires StateStart and marks the state
 * started at the end of that frame. UpdateState toggles the controller's fast-forward flag on the
 * "Portal Toggle" button, and EndState fires StateEnd and then clears both triggers. Subclasses
 * override these and call the base versions. WaitEndOfFrameToEnd defers a callback to the end of
 * the current frame.
 */
using DG.Tweening;
using Calberix.GameSettings;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Calberix
{
    namespace War
    {
        public class WarState : MonoBehaviour
        {
            protected delegate void UpdateDelegate();
            public WarStateTrigger StateStart;
            public WarStateTrigger StateEnd;
            public delegate void WarStateTrigger();
            /// <summary>
            /// InitState only clears this flag; nothing in this class sets it back to true.
            /// </summary>
            public bool isFirstTime;
            /// <summary>
            /// Stays false until the end of the frame after StartState, and CleanTrigger resets it.
            /// </summary>
            protected bool StateStarted;
            
            /// <summary>
            /// Dropping both callbacks keeps a later run of the same state from invoking handlers
            /// left over from this run.
            /// </summary>
            public void CleanTrigger()
            {
                StateStarted = false;
                StateStart = null;
                StateEnd = null;
            }

            public virtual void InitState()
            {
                if (isFirstTime)
                {
                    isFirstTime = false;
                }
            }

            public virtual void StartState()
            {
                // StateStarted turns true only at end of frame, so an UpdateState in the same
                // frame still sees false.
                StartCoroutine(WaitOneFrameToInitialize());

                if (this.StateStart != null)
                {
                    this.StateStart.Invoke();
                }
            }

            private IEnumerator WaitOneFrameToInitialize()
            {
                yield return new WaitForEndOfFrame();
                StateStarted = true;
            }

            public virtual void UpdateState()
            {
                // Each press creates a new popup and flips the controller's isFasten flag between
                // on and off.
                if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Portal Toggle")) {
                    GameObject buffPopup = WarPrefabs.Instance.InstantiateAndPutInParent(WarPrefabs.Instance.BuffPopupItem);
                    if (!WarInfo.StateController.isFasten)
                    {
                        WarInfo.StateController.isFasten = true;
                        if (buffPopup != null)
                        {
                            buffPopup.GetComponent<BuffTextPopup>().SetTextAndShowBottomRight("Fast Forward: On");
                        }
                    }
                    else
                    {
                        WarInfo.StateController.isFasten = false;
                        if (buffPopup != null)
                        {
                            buffPopup.GetComponent<BuffTextPopup>().SetTextAndShowBottomRight("Fast Forward: Off");
                        }
                    }
                }
                // The base method has nothing after this check; the early return marks where state
                // work would begin.
                if (!StateStarted)
                {
                    return;
                }
            }

            /// <summary>
            /// Do whatever to end the current state 
            /// </summary>
            public virtual void EndState()
            {
                // StateEnd runs before CleanTrigger, so if a handler assigns a new StateEnd on
                // this same state, it is wiped immediately.
                if (this.StateEnd != null)
                    this.StateEnd.Invoke();

                CleanTrigger();
            }

            /// <summary>
            /// Runs the given function at the end of the current frame through a coroutine on this
            /// component.
            /// </summary>
            protected virtual void WaitEndOfFrameToEnd(UpdateDelegate functionToCall)
            {
                StartCoroutine(WaitToEnd( functionToCall));
            }

            private IEnumerator WaitToEnd(UpdateDelegate functionToCall)
            {
                yield return new WaitForEndOfFrame();
                functionToCall();
            }
        }
    }
}
