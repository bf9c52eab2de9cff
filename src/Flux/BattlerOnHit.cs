/*
 * Timeline event that puts the owner's Battler into its hit state.
 */
using UnityEngine;
using Calberix.battle;
using Calberix.core;

namespace Flux
{
    [FEvent("Script/Battler On Hit")]
    public class BattlerOnHit : FEvent
    {
        private Battler theBattler;
        protected override void OnInit()
        {
            base.OnInit();

            // Cached once here, and OnTrigger looks again if the Battler was absent at init, so
            // one that appears later is still found.
            theBattler = Owner.GetComponentInChildren<Battler>();
        }

        protected override void OnTrigger(float timeSinceTrigger)
        {
            base.OnTrigger(timeSinceTrigger);

            // Unity's object bool test also treats a destroyed Battler as missing.
            if(!theBattler)
            {
                theBattler = Owner.GetComponentInChildren<Battler>();

                if(theBattler)
                {
                    theBattler.HitState();
                }
            }

            if(theBattler)
            {
                theBattler.HitState();
            }
        }
    }
}
