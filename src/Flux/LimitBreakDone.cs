/*
 * Timeline event that tells the owner's BattlerStateController that the skill event is done.
 */
using UnityEngine;
using Calberix.battle;
using Calberix.core;

namespace Flux
{
    [FEvent("Script/Limit Break Done")]
    public class LimitBreakDone : FEvent
    {
        private BattlerStateController theBattler;
        protected override void OnInit()
        {
            base.OnInit();

            // Looked up once here and again on trigger if missing, so a controller added after
            // init is still found.
            theBattler = Owner.GetComponentInChildren<BattlerStateController>();
        }

        protected override void OnTrigger(float timeSinceTrigger)
        {
            base.OnTrigger(timeSinceTrigger);

            if(!theBattler)
            {
                theBattler = Owner.GetComponentInChildren<BattlerStateController>();
            }

            // If there is no controller anywhere under the owner, the trigger does nothing.
            if(theBattler)
            {
                theBattler.DoneSkillEvent();
            }
        }
    }
}
