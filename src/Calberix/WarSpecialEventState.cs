/*
 * A war state that hides the pointer and info panel, then runs a coroutine. The coroutine
 * optionally plays owner switches for the queued outposts, then runs scenarios for
 * ScenarioTrigger. It then fades the main UI in or out according to ShowUIAtEnd and finally
 * invokes StateEnd. Callers set ScenarioTrigger and StateEnd before StartState, as WarStartState
 * does. StateEnd is invoked directly rather than through EndState, so the triggers are not cleared
 * here.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

namespace Calberix
{
    namespace War
    {
        public class WarSpecialEventState : WarState
        {
            public ScenarioTriggerType ScenarioTrigger;
            public bool HighlightOutpost;
            /// <summary>
            /// Outpost indices passed to OutpostOwnerSwitch, in list order.
            /// </summary>
            public List<int> OutpostIdx;
            public bool ShowUIAtEnd;

            private void OnAwake()
            {
                OutpostIdx = new List<int>();
            }
            public override void StartState()
            {
                EventManager.Instance.TriggerEvent(new SetPointerActive(false));
                EventManager.Instance.TriggerEvent(new SetInfoActive(false));
                base.StartState();
                StartCoroutine(CheckAndRunEvents());
            }

            IEnumerator CheckAndRunEvents()
            {
                if(HighlightOutpost)
                {
                    if(OutpostIdx.Count > 0)
                    {
                        for(int i = 0; i < OutpostIdx.Count; i++)
                        {
                            // Yielding the started coroutine waits for each switch to finish
                            // before the next index begins.
                            yield return StartCoroutine(WarInfo.GridController.OutpostController.OutpostOwnerSwitch(OutpostIdx[i]));
                        }

                        
                        // Clearing the flag and list keeps a later run of this state from
                        // replaying the same switches.
                        HighlightOutpost = false;
                        OutpostIdx.Clear();
                    }
                }

                yield return StartCoroutine(WarInfo.ScenarioController.ScenariosAct(ScenarioTrigger));

                // Alpha is read once, so only a UI that is not already at the target gets faded.
                var uiAlpha = WarInfo.WarUIController.MainUI.alpha;
                if (ShowUIAtEnd && uiAlpha < 1)
                {
                    // The one-second fade is not awaited; StateEnd below fires while it is still
                    // running.
                    WarInfo.WarUIController.MainUI.DOFade(1, 1f);
                }
                if(!ShowUIAtEnd && uiAlpha > 0)
                {
                    WarInfo.WarUIController.MainUI.DOFade(0, 1f);
                }
                
                //After it's all done, call the event
                if (this.StateEnd != null)
                    this.StateEnd.Invoke();
            }
        }
    }
}
