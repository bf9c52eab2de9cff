/*
 * Base trigger: Init clears Completed, IsTriggered always fires, TriggerOff does nothing;
 * subclasses set TriggerType and override the check.
 */
using UnityEngine;
using System;

namespace Calberix.War {
	[Serializable]
	public class WarScenarioTrigger : MonoBehaviour {
		public ScenarioTriggerType TriggerType;
		public bool Completed;

		public virtual void Init(WarScenario parentScenario) {
			Completed = false;
		} 

		public virtual bool IsTriggered() {
			return true;
		}

		public virtual void TriggerOff() {}
	}
}
