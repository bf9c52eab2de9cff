// Stand-in for the Flux cutscene editor's built-in "send message" event (Flux namespace). It is not the
// Flux library. When it triggers it sends MethodName to its owner, the way a sequence reaches a script's
// FireEvent method.
using UnityEngine;

namespace Flux
{
    [FEvent("Script/Send Message")]
    public class FSendMessageEvent : FEvent
    {
        public string MethodName;

        protected override void OnTrigger(float timeSinceTrigger)
        {
            Owner.gameObject.SendMessage(MethodName, SendMessageOptions.DontRequireReceiver);
        }
    }
}
