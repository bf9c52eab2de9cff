/*
 * Cutscene events that move to a war scene. Each stops all Wwise audio and passes the location
 * name for Area, with TransData, to WorldSceneManager. The same logic exists both as an inspector
 * cutscene event and as a Flux event.
 */
using UnityEngine;
using Flux;
using Calberix;

public class StartWarFlux : InspectorCutsceneEvent
{
    public WarLocation.WarLocationName Area;
    public TransitionData TransData;

    public override void FireEvent()
    {
        WwiseManager.Instance.StopAll();

        WorldSceneManager.TransNonWorldToWar(WarLocation.ReturnLocationName(Area), TransData);
    }
}

namespace Flux
{
    [FEvent("Transition/Start War")]
    public class StartWarFluxEvent : FEvent
    {
        public WarLocation.WarLocationName Area;
        public TransitionData TransData;

        protected override void OnTrigger(float timeSinceTrigger)
        {
            WwiseManager.Instance.StopAll();

            WorldSceneManager.TransNonWorldToWar(WarLocation.ReturnLocationName(Area), TransData);
        }
    }
}
