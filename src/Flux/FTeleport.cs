/*
 * When the Flux event is initialised, it caches the owner's FSequence. When it triggers, it can
 * lock the loading fader, pause that sequence and subscribe a one-shot PlayerMoveAreaEvent
 * handler, and then calls CalberixSharedEvents.Teleport with the metadata string. OnDestroy
 * releases the fader lock and the subscription.
 */
using UnityEngine;
using Flux;
using Calberix.events;

namespace Flux
{
    /// <summary>
    /// Cutscene event that teleports via CalberixSharedEvents and, when the owner has an FSequence,
    /// pauses it until the player arrives in the new area.
    /// </summary>
    [FEvent("Utility/Teleport")]
    public class FTeleport : FEvent
    {
        /// <summary>
        /// When true, the fader is locked on trigger and is unlocked only in OnDestroy.
        /// </summary>
        public bool NonLoadingScreen = false;
        public string metadata;
        FSequence sequenceToResume;

        protected override void OnInit()
        {
            sequenceToResume = Owner.GetComponent<FSequence>();
        }
        protected override void OnTrigger(float timeSinceTrigger)
        {
            base.OnTrigger(timeSinceTrigger);

            if (NonLoadingScreen)
            {
                LoadingManager._Instance.LockFader = true;
            }

            if (sequenceToResume != null)
            {
                sequenceToResume.Pause();
                // The listener is registered before Teleport is called, so an area-move event
                // raised during that call is still caught.
                EventManager.Instance.AddListener<PlayerMoveAreaEvent>(ResumeOnMoveArea);
            }

            CalberixSharedEvents.Teleport(metadata);
        }

        void ResumeOnMoveArea(PlayerMoveAreaEvent e)
        {
            // Unsubscribing first makes the resume one-shot, so later area moves leave the
            // sequence alone.
            EventManager.Instance.RemoveListener<PlayerMoveAreaEvent>(ResumeOnMoveArea);
            sequenceToResume.Resume();
        }

        private void OnDestroy()
        {
            if (NonLoadingScreen)
            {
                LoadingManager._Instance.LockFader = false;
            }

            // This also clears the subscription when the event is destroyed before the player ever
            // arrived.
            if (EventManager.Instance)
            {
                EventManager.Instance.RemoveListener<PlayerMoveAreaEvent>(ResumeOnMoveArea);
            }
        }
    }
}
