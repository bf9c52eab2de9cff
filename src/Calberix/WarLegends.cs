/*
 * Shows at most one legend object at a time, picked from Pairs by war state, with BackOnlyLegend
 * as a separate choice. currentActive remembers what this component last turned on, so each switch
 * hides it before showing the next one. When isDisabled is set, SwitchActiveLegend just hides the
 * current legend.
 */
using DG.Tweening;
using Rewired;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Calberix
{
    namespace War
    {
        public class WarLegends : MonoBehaviour
        {
            public List<LegendAndStatePair> Pairs;
            [SerializeField]
            private GameObject BackOnlyLegend;
            public bool isDisabled;
            /// <summary>
            /// The legend this component last activated, or null when none is shown.
            /// </summary>
            private GameObject currentActive;

            [Serializable]
            public struct LegendAndStatePair
            {
                public GameObject Legend;
                public WarStateEnum State;
            }

            public void SwitchActiveLegend(WarStateEnum state){
                if(!isDisabled){
                    
                    if (currentActive)
                    {
                        currentActive.SetActive(false);
                    }

                    // Find on a list of structs returns a default pair when nothing matches, so
                    // Legend is null then; with duplicate states the first entry wins.
                    LegendAndStatePair pair = Pairs.Find(x => x.State == state);
                    if (pair.Legend != null)
                    {
                        currentActive = pair.Legend;
                        currentActive.SetActive(true);
                    }
                    else if(currentActive != null)
                    {
                        // No legend for this state: the old one was already hidden above, so here
                        // the reference is just cleared.
                        currentActive.SetActive(false);
                        currentActive = null;
                    }
                }
                else
                {
                    DisableLegend();
                }
            }

            public void SwitchToBackOnly(){
                if (currentActive)
                {
                    currentActive.SetActive(false);
                }
                currentActive = BackOnlyLegend;
                currentActive.SetActive(true);
            }

            public void DisableLegend(){
                if (currentActive){
                    currentActive.SetActive(false);
                    currentActive = null;
                }
            }
        }
    }
}
