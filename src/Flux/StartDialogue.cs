/*
 * Timeline event that pauses its owning FSequence, opens the dialogue named by DialogueName and
 * resumes the sequence after the dialogue window closes or a ResumeSequenceEvent arrives.
 * CalberixUtility.GetDialogueID turns the name into an index, and a negative index skips the
 * dialogue and goes straight to the resume path. Both end events share one teardown: whichever
 * comes first unsubscribes both handlers and starts a coroutine that waits until the sequence is
 * no longer playing before resuming it.
 */
using UnityEngine;
using System.Collections;

namespace Flux
{
    [FEvent("Dialogue/Start Dialogue")]
    public class StartDialogue : FEvent
    {
        private FSequence sequenceToResume;
        public string DialogueName = string.Empty;
        public bool PauseSequence = true;

        protected override void OnTrigger(float timeSinceTrigger)
        {
            // An empty name calls the finish handler directly, with no event.
            if(string.IsNullOrEmpty(DialogueName))
            {
                DialogFinished(null);
            }

            int DialogIndex = CalberixUtility.GetDialogueID(DialogueName);

            if(PauseSequence)
            {
                // Repeats Pause within the same frame until the sequence reports IsPaused.
                do
                {
                    sequenceToResume.Pause();
                } while(!sequenceToResume.IsPaused);
            }

            if(DialogIndex >= 0)
            {
                // Listeners are added before the dialogue starts, so an event raised while it
                // starts is not missed.
                EventManager.Instance.AddListener<DialogWindowClosed>(DialogFinished);
                EventManager.Instance.AddListener<ResumeSequenceEvent>(DialogPaused);
                CalberixUtility.StartDialogue(DialogIndex);
            }
            else
            {
                DialogFinished(null);
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            sequenceToResume = Owner.GetComponent<FSequence>();
        }


        void DialogFinished(DialogWindowClosed e)
        {
            EventManager.Instance.RemoveListener<DialogWindowClosed>(DialogFinished);
            EventManager.Instance.RemoveListener<ResumeSequenceEvent>(DialogPaused);

            StartCoroutine(WaitUntilPause());
        }

        void DialogPaused(ResumeSequenceEvent e)
        {
            EventManager.Instance.RemoveListener<DialogWindowClosed>(DialogFinished);
            EventManager.Instance.RemoveListener<ResumeSequenceEvent>(DialogPaused);

            StartCoroutine(WaitUntilPause());
        }

        IEnumerator WaitUntilPause()
        {
            while(sequenceToResume.IsPlaying)
            {
                yield return null;
            }

            sequenceToResume.Resume();
        }


        /// <summary>
        /// Removes the handlers if the object is destroyed while still waiting.
        /// </summary>
        void OnDestroy()
        {
            if(EventManager.Instance)
            {
                EventManager.Instance.RemoveListener<DialogWindowClosed>(DialogFinished);
                EventManager.Instance.RemoveListener<ResumeSequenceEvent>(DialogPaused);
            }
        }
    }
}
