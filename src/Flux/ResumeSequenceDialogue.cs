/*
 * Timeline event that pauses its owning FSequence, sets a Dialoguer global flag and waits for a
 * signal before resuming. Either a DialogWindowClosed or a ResumeSequenceEvent ends the wait. The
 * first one to arrive unsubscribes both handlers and starts a coroutine that resumes the sequence
 * once it has stopped playing. OnDestroy removes the handlers if the object goes away first.
 */
using UnityEngine;
using System.Collections;

namespace Flux
{
    [FEvent("Dialogue/Resume Dialogue")]
    public class ResumeSequenceDialogue : FEvent
    {
        private FSequence sequenceToResume;

        public bool PauseSequence = true;

        protected override void OnTrigger(float timeSinceTrigger)
        {
            base.OnTrigger(timeSinceTrigger);

            if(PauseSequence)
            {
                // Calls Pause again within the same frame until IsPaused reports true.
                do
                {
                    sequenceToResume.Pause();
                } while(!sequenceToResume.IsPaused);
            }

            EventManager.Instance.AddListener<DialogWindowClosed>(DialogFinished);
            EventManager.Instance.AddListener<ResumeSequenceEvent>(DialogPaused);

            Dialoguer.SetGlobalBoolean(5, true);
        }

        protected override void OnInit()
        {
            base.OnInit();

            sequenceToResume = Owner.GetComponent<FSequence>();

        }


        void DialogFinished(DialogWindowClosed e)
        {
            // Removing both handlers means only the first of the two events resumes the sequence.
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
            // Polls once per frame, and Resume runs only after IsPlaying turns false.
            while(sequenceToResume.IsPlaying)
            {
                yield return null;
            }

            sequenceToResume.Resume();
        }


        void OnDestroy()
        {
            // Unity's bool test skips the cleanup when the EventManager no longer exists.
            if(EventManager.Instance)
            {
                EventManager.Instance.RemoveListener<DialogWindowClosed>(DialogFinished);
                EventManager.Instance.RemoveListener<ResumeSequenceEvent>(DialogPaused);
            }
        }
    }
}
