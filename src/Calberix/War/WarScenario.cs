/*
 * Holds one scripted war event: a set of triggers, a rule for combining them, and a list of
 * actions run in order once the rule is met. Init resets the run state and passes this scenario to
 * each trigger; Check is then polled and returns true on the poll where the rule is satisfied,
 * removing vision markers tied to satisfied triggers. DoAllActions runs each action coroutine in
 * sequence and counts down the remaining repeats, marking the scenario finished and clearing its
 * markers when none remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Calberix;

namespace Calberix.War {
    public class WarScenario : MonoBehaviour {

        public string ScenarioID;

        /// <summary>
        /// Language key rather than display text; GetObjective resolves it through the backend.
        /// </summary>
        public string ObjectiveDescription;

        //Map of which marker belongs to which trigger, for removal if the trigger is complete
        public Dictionary<WarScenarioTrigger, WarCharacterVisionHandler> ActiveMarkers;

        //!NeedAllTrigger -> Only 1 Trigger is needed. NeedAllTrigger -> All trigger(s) are needed.
        public bool NeedAllTrigger;

        //These are the list of triggers to activate the action.
        public List<WarScenarioTrigger> ScenarioTriggers;

        //These are the actions triggered when certain events occur.
        public List<WarScenarioAction> ScenarioActions;

        //Scenario can be repeated for n times. Default is 0, which is one time only.
        public int RepeatableNTimes;
        /// <summary>
        /// Runtime countdown copied from RepeatableNTimes in Init and decremented after each run of
        /// DoAllActions. A value of 3 gives three runs (3→2→1→0), while 0 and 1 both give a single
        /// run.
        /// </summary>
        private int _repeatableNTimes;

        /// <summary>
        /// While set, Check always returns false.
        /// </summary>
        public bool IsFinished;

        [HideInInspector]
        public double HashScenarioId;

        public WarScenario() {
            ScenarioID = string.Empty;
            ObjectiveDescription = string.Empty;
            ActiveMarkers = new Dictionary<WarScenarioTrigger, WarCharacterVisionHandler>();
            NeedAllTrigger = false;
            ScenarioTriggers = new List<WarScenarioTrigger>();
            ScenarioActions = new List<WarScenarioAction>();
            RepeatableNTimes = 0;
            IsFinished = false;
        }

        /// <summary>
        /// The copy gets new containers, but the triggers, actions and markers inside them are the
        /// same objects as the source's. The countdown is not copied, so Init must run before the
        /// copy is used.
        /// </summary>
        public WarScenario(WarScenario Scenario) : this() {
            ScenarioID = Scenario.ScenarioID;
            ObjectiveDescription = Scenario.ObjectiveDescription;
            ActiveMarkers = new Dictionary<WarScenarioTrigger, WarCharacterVisionHandler>(Scenario.ActiveMarkers);
            NeedAllTrigger = Scenario.NeedAllTrigger;
            ScenarioTriggers = new List<WarScenarioTrigger>(Scenario.ScenarioTriggers);
            ScenarioActions = new List<WarScenarioAction>(Scenario.ScenarioActions);
            RepeatableNTimes = Scenario.RepeatableNTimes;
            IsFinished = Scenario.IsFinished;
        }

        //When Game Starts, Activates Scenario degsignated to start. Initilize all scenario happens at the start of game.
        public void Init () {
            IsFinished = false;
            // Init must run before each play-through; without it the countdown keeps whatever
            // value the last run left.
            _repeatableNTimes = RepeatableNTimes;
            ActiveMarkers = new Dictionary<WarScenarioTrigger, WarCharacterVisionHandler>();
            for (int i = 0; i < ScenarioTriggers.Count; ++i) {
                ScenarioTriggers[i].Init(this);
            }
        }

        public string GetObjective() {
            return CalberixBackend.Instance.GetLanguageData(ObjectiveDescription, true);
        }

        //Is it completed or on progress. Check every tic.
        public bool Check () {
            if(!IsFinished) {
                bool result = false;
                // Triggers that hold are latched as Completed, so they still count on later polls
                // after they stop holding. Example: A holds and B does not on poll 1 (A latched,
                // false); B holds on poll 2 (true). With no triggers the result stays true, so the
                // scenario fires on the first poll.
                if (NeedAllTrigger) {
                    result = true;
                    // The loop stops at the first trigger that neither is latched nor holds now,
                    // so later triggers are not tested on that poll.
                    for (int i = 0; i < ScenarioTriggers.Count && result; ++i) {
                        if (ScenarioTriggers[i].Completed || ScenarioTriggers[i].IsTriggered()) {
                            ScenarioTriggers[i].Completed = true;
                            result = true;
                        } else {
                            result = false;
                        }
                    }

                    // Every marker is destroyed and the map is cleared here. The triggers are
                    // reset so that a repeat needs them all to hold again.
                    if (result) {
                        foreach (KeyValuePair<WarScenarioTrigger, WarCharacterVisionHandler> item in ActiveMarkers) {
                            WarInfo.WarVisionController.UnregisterMarker(item.Value);
                            BattlePoolingSystem.DestroyAPS(item.Value.gameObject);
                        }
                        ActiveMarkers.Clear();
                        for (int i = 0; i < ScenarioTriggers.Count; ++i) {
                            ScenarioTriggers[i].Completed = false;
                        }
                    }
                } else {
                    // Only triggers not yet completed are tested, and the first one that fires
                    // ends the loop. Completed is never reset in this branch, so each trigger can
                    // satisfy the scenario only once. With no triggers this never returns true.
                    result = false;
                    for (int i = 0; i < ScenarioTriggers.Count && result == false; ++i) {
                        if (!ScenarioTriggers[i].Completed && ScenarioTriggers[i].IsTriggered()) {
                            ScenarioTriggers[i].Completed = true;
                            result = true;
                            // Only the firing trigger's marker is removed; markers of the other
                            // triggers stay up.
                            if (ActiveMarkers.ContainsKey(ScenarioTriggers[i])) {
                                WarInfo.WarVisionController.UnregisterMarker(ActiveMarkers[ScenarioTriggers[i]]);
                                BattlePoolingSystem.DestroyAPS(ActiveMarkers[ScenarioTriggers[i]].gameObject);
                                ActiveMarkers.Remove(ScenarioTriggers[i]);
                            }
                        }
                    }
                }
                return result;
            } else {
                return false;
            }
            
        }

        /// <summary>
        /// Only markers keyed by a trigger in ScenarioTriggers are removed; other entries stay in
        /// the map.
        /// </summary>
        public void DisableAllMarkers() {
            for (int i = 0; i < ScenarioTriggers.Count; ++i) {
                if (ActiveMarkers.ContainsKey(ScenarioTriggers[i])) {
                    WarInfo.WarVisionController.UnregisterMarker(ActiveMarkers[ScenarioTriggers[i]]);
                    BattlePoolingSystem.DestroyAPS(ActiveMarkers[ScenarioTriggers[i]].gameObject);
                    ActiveMarkers.Remove(ScenarioTriggers[i]);
                }
            }
        }

        public IEnumerator DoAllActions () {
            for(int i = 0; i < ScenarioActions.Count; ++i) {
                // Each action runs to completion before the next starts, hosted by this scenario's
                // coroutine runner.
                yield return StartCoroutine(ScenarioActions[i].DoAction());
            }
            _repeatableNTimes -= 1;
            if(_repeatableNTimes <= 0) {
                for (int i = 0; i < ScenarioTriggers.Count; ++i) {
                   ScenarioTriggers[i].TriggerOff();
                }
                IsFinished = true;
                DisableAllMarkers();
            }
        }
    }
}
