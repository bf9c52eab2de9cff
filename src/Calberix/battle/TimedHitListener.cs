/*
 * Queues timed-hit and timed-defence requests that arrive as events and runs them one battler at a
 * time, with each queue running on its own. An event prepares the battler's TimedHitController,
 * subscribes to its result and appends the entry. If that queue is idle, its update coroutine
 * starts, launches the head entry, focuses the camera and slows Time.timeScale to 0.05. When a
 * result arrives, the entry is removed; after a short real-time pause the next entry starts, or,
 * if the queue is empty, the camera is reset and time scale goes back to 1.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace Calberix.battle
{
    public class TimedHitListener : MonoBehaviour
    {
        /// <summary>
        /// Pending attack commands; the head entry is the one currently running.
        /// </summary>
        private List<BattleCommand> timeHitCommands = new List<BattleCommand>();
        /// <summary>
        /// Pending defenders; the head entry is the one currently running.
        /// </summary>
        List<Battler> timedDefBattler = new List<Battler>();
        /// <summary>
        /// Keeps CoUpdateHit looping and tells timedHitListener whether a new loop must be started.
        /// </summary>
        private bool onTimeHit = false;
        private bool onTimeDef = false;
        // Each queue's running loop or delay, so one queue stops its own and not the other's.
        private Coroutine hitRoutine, defRoutine;
        public BattleCameraController battleCam;

        void Start()
        {

        }

        /// <summary>
        /// Nothing queues until this runs; stopListener removes the same two handlers.
        /// </summary>
        public void startListener()
        {
            EventManager.Instance.AddListener<TimedHitEvent>(timedHitListener);
            EventManager.Instance.AddListener<TimedDefEvent>(timedDefListener);
        }

        public void stopListener()
        {
            EventManager.Instance.RemoveListener<TimedHitEvent>(timedHitListener);
            EventManager.Instance.RemoveListener<TimedDefEvent>(timedDefListener);
        }

        int randomTimedButton()
        {
            int rand = CalberixUtility.Random(0, 4);
            return rand;
        }

        /// <summary>
        /// Ignores a defender already in a run. Otherwise it prepares the defender's controller,
        /// subscribes once and queues it. A loop starts only when none is active, so later
        /// defenders wait their turn.
        /// </summary>
        void timedDefListener(TimedDefEvent evt)
        {
            if (evt.Defender.TimedHit.OnTimed)
                return;

            int Button = randomTimedButton();

            evt.Defender.TimedHit.setDef(evt.Attacker, evt.Defender, Button);
            evt.Defender.TimedHit.OnTimedDef += HandleOnTimedDef;
            timedDefBattler.Add(evt.Defender);

            if (!onTimeDef)
            {
                onTimeDef = true;
                defRoutine = StartCoroutine(CoUpdateDef());
            }
        }

        /// <summary>
        /// Called from the controller's endHit. It unsubscribes and clears OnTimed so the defender
        /// can be queued again, and stops shader sequences on this defender and on every queued
        /// one.
        /// </summary>
        private void HandleOnTimedDef(Battler battler, TimedHitState hitState, int id)
        {
            battler.TimedHit.OnTimedDef -= HandleOnTimedDef;
            battler.TimedHit.OnTimed = false;
            battler.StopShaderSequence();
            foreach (Battler battlerItem in timedDefBattler) {
                battlerItem.StopShaderSequence();
            }

            onTimeDef = false;
            // Stops the running update loop before the delay coroutine begins.
            StopCoroutine(defRoutine);
            // The removal comes after the stop because another pass of CoUpdateDef would call
            // First() on a list that may now be empty, which throws.
            timedDefBattler.Remove(battler);

            // DelayNextDef waits one real second before moving on to the next defender.
            defRoutine = StartCoroutine(DelayNextDef());
        }

        private void nextBattlerDef()
        {
            // Ends the DelayNextDef loop, so it runs only once after each result.
            StopCoroutine(defRoutine);
            //NextBattlerDef
            if (timedDefBattler.Count > 0)
            {
                onTimeDef = true;
                defRoutine = StartCoroutine(CoUpdateDef());
            }
            else
            {
                //List is End
                battleCam.resetTarget(false);
                Time.timeScale = 1;
            }
        }

        /// <summary>
        /// The loop never ends on its own: nextBattlerDef stops it through defRoutine after the
        /// first one-second wait.
        /// </summary>
        IEnumerator DelayNextDef()
        {
            while (true)
            {
                yield return StartCoroutine(WaitForRealSeconds(1f));
                nextBattlerDef();
            }
        }

        /// <summary>
        /// While onTimeDef holds, it checks every half real second, starts the head defender's run
        /// if one is not already going, and keeps time at 0.05.
        /// </summary>
        IEnumerator CoUpdateDef()
        {
            while (onTimeDef)
            {
                if (!timedDefBattler.First().TimedHit.OnTimed)
                {
                    timedDefBattler.First().TimedHit.startTimedHit();
                    battleCam.focusTarget(timedDefBattler.First().transform, timedDefBattler.First().transform);
                }

                Time.timeScale = .05f;
                yield return StartCoroutine(WaitForRealSeconds(0.5f));
            }
        }

        void timedHitListener(TimedHitEvent evt)
        {
            if (evt.command.attacker.TimedHit.OnTimed)
                return;

			int Button = randomTimedButton();

            // Marks the command as being under a timed hit before its attacker's controller is set
            // up.
            evt.command.onTimedHit = true;
            evt.command.attacker.TimedHit.setHit(evt.Attacker, evt.Defenders, evt.command, Button);
            evt.command.attacker.TimedHit.OnTimedHit += HandleOntimedHit;
            timeHitCommands.Add(evt.command);

            if (!onTimeHit)
            {
                onTimeHit = true;
                hitRoutine = StartCoroutine(CoUpdateHit());
            }
        }

        /// <summary>
        /// Same cleanup as the defence side, without shader handling; the next command waits 0.5
        /// real seconds instead of 1.
        /// </summary>
        private void HandleOntimedHit(BattleCommand command, TimedHitState hitState,int id)
        {
            command.attacker.TimedHit.OnTimedHit -= HandleOntimedHit;
            command.attacker.TimedHit.OnTimed = false;
            onTimeHit = false;
            StopCoroutine(hitRoutine);
            timeHitCommands.Remove(command);

            hitRoutine = StartCoroutine(DelayNextHit());
        }

        private void nextCommandHit()
        {
            StopCoroutine(hitRoutine);
            //NextBattlerHit
            if (timeHitCommands.Count > 0)
            {
                onTimeHit = true;
                hitRoutine = StartCoroutine(CoUpdateHit());
            }
            else
            {
                //List is End
                battleCam.resetTarget(false);
                Time.timeScale = 1;
            }
        }

        IEnumerator DelayNextHit()
        {
            while (true)
            {
                yield return StartCoroutine(WaitForRealSeconds(0.5f));
                nextCommandHit();
            }
        }

        IEnumerator CoUpdateHit()
        {
            while (onTimeHit)
            {
                if (!timeHitCommands.First().attacker.TimedHit.OnTimed)
                {
                    timeHitCommands.First().attacker.TimedHit.startTimedHit();
                    // The camera moves from the attacker to the command's first target, so target
                    // needs at least one entry.
                    if (timeHitCommands.First().attacker.AttackType == AttackType.Range || timeHitCommands.First().attacker.AttackType == AttackType.Caster)
                        battleCam.focusTarget(timeHitCommands.First().attacker.transform, timeHitCommands.First().target[0].transform);
                    else
                        battleCam.focusTarget(timeHitCommands.First().attacker.transform, timeHitCommands.First().target[0].transform);
                }

                Time.timeScale = .05f;
                yield return StartCoroutine(WaitForRealSeconds(0.5f));
            }
        }

        /// <summary>
        /// Counts real time, so each wait lasts its full length while Time.timeScale is 0.05.
        /// </summary>
        IEnumerator WaitForRealSeconds(float time)
        {
            float start = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < start + time)
            {
                yield return null;
            }
        }
    }
}
