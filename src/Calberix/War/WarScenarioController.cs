/*
 * Runs the scripted scenarios of a war battle by keeping the active scenarios and indexing them by
 * the trigger types of their triggers. When the battle reaches a trigger point, ScenariosAct runs
 * every indexed scenario whose check passes. InitScenarios must run first: it spawns unseen tip
 * scenarios, appends them to the initial prefabs, then initializes and indexes all initial
 * scenarios. Reserved scenarios join later: PrepareScenarioActivation initializes them into
 * ActiveScenarios, and the IDs queued by PrepareScenarioUpdate are indexed or removed after a
 * ScenariosAct run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Calberix.War {
	public class WarScenarioController : MonoBehaviour {
		/// <summary>
		/// Maps each trigger type to the scenarios to check at that point, one entry per scenario
		/// even if several of its triggers share the type; it is null until InitScenarios runs and
		/// again after OnDisable.
		/// </summary>
		private Dictionary<ScenarioTriggerType, List<WarScenario>> ActiveScenarioAndTriggers;

		public GameObject ScenarioBodyParent;
		public List<WarScenario> ActiveScenarios;
		public List<GameObject> InitialScenariosPrefabs;

		public List<GameObject> ReservedScenariosPrefabs;

		/// <summary>
		/// Set by PrepareScenarioUpdate; the queued lists are applied and the flag cleared only at
		/// the end of a ScenariosAct call whose trigger type has an index entry.
		/// </summary>
		bool ScenariosUpdated = false;
		List<string> ActivatedScenarios;
		List<string> DeactivatedScenarios;

		public List<VectorStringInteger> WarReward;

		List<GameObject> TipPrefabs;
		AssetBundle _TipBundle;

		/// <summary>
		/// Publishes this controller through the static WarInfo reference that
		/// PrepareScenarioActivation reads.
		/// </summary>
		void OnEnable() {
			WarInfo.ScenarioController = this;
		}

		void OnDisable() {
			ClearScenarioBodies();
			ActiveScenarioAndTriggers = null;
			WarInfo.ScenarioController = null;
		}

		public void InitScenarios() {
			WarScenario currentScenario;

			ScenariosUpdated = false;
			ActiveScenarioAndTriggers = new Dictionary<ScenarioTriggerType, List<WarScenario>>();
			ActiveScenarios = new List<WarScenario>();

			PrepareWarTipsScenario();

			foreach(GameObject prefab in InitialScenariosPrefabs) {
				currentScenario = prefab.GetComponent<WarScenario>();
				currentScenario.Init();
				ActiveScenarios.Add(currentScenario);
				for(int i = 0; i < currentScenario.ScenarioTriggers.Count; i++) {
					if(ActiveScenarioAndTriggers.ContainsKey(currentScenario.ScenarioTriggers[i].TriggerType)) {
						// Dedupes by ScenarioID, so a scenario with two triggers of the same type
						// is checked, and runs its actions, only once per ScenariosAct call.
						if(ActiveScenarioAndTriggers[currentScenario.ScenarioTriggers[i].TriggerType].Find(x => x.ScenarioID.Equals(currentScenario.ScenarioID)) == null)
							ActiveScenarioAndTriggers[currentScenario.ScenarioTriggers[i].TriggerType].Add(currentScenario);
					} else {
						ActiveScenarioAndTriggers.Add(currentScenario.ScenarioTriggers[i].TriggerType, new List<WarScenario>());
						ActiveScenarioAndTriggers[currentScenario.ScenarioTriggers[i].TriggerType].Add(currentScenario);
					}
				}
			}

			// Reserved scenarios are not activated here; clearing IsFinished undoes any
			// DeactivateScenario mark from an earlier run so they can be activated again.
			for(int x = 0; x < ReservedScenariosPrefabs.Count; x ++) {
				currentScenario = ReservedScenariosPrefabs[x].GetComponent<WarScenario>();
				if(currentScenario != null) {
					currentScenario.IsFinished = false;
				}
			}
		}

		void PrepareWarTipsScenario() {
			List<WarTipDataModel> TipsInDB = WarDB._Instance.WarTips;

			TipPrefabs = new List<GameObject>();

			for(int i = 0; i < TipsInDB.Count; i++) {
				Fact f = PartyManager.Instance.WorldInfo.GetFact("WarTip-" + TipsInDB[i].Key);
				// A missing or zero fact means the tip has not been marked as seen; fact key and
				// asset name share the prefix, so a key of Move looks up WarTip-Move.
				if(f == null || f.Value == 0) {
					if(GlobalGameStatus.Instance.IsTesting)	continue;

					if(_TipBundle == null) {
						_TipBundle = AssetBundleManager.GetBundle(AssetBundleManager.AssetBundleType.WarArena);
					}
					GameObject TipPrefab = _TipBundle.LoadAsset<GameObject>("WarTip-" + TipsInDB[i].Key);
					if(TipPrefab != null) {
						if(!BattlePoolingSystem.Instance.IsExist(TipPrefab.name)) {
							BattlePoolingSystem.Instance.Add(new BattlePoolingSystem.PoolingItems(TipPrefab, 1));
						}
						GameObject x = BattlePoolingSystem.Instance.InstantiateAPS(TipPrefab.name);
						x.transform.SetParent(ScenarioBodyParent.transform);

						InitialScenariosPrefabs.Add(x);
						TipPrefabs.Add(x);
					}
				}
			}

			if(_TipBundle != null) {
				_TipBundle.Unload(false);
			}
		}

		/// <summary>
		/// Only stores the lists; nothing changes until the next ScenariosAct that finds candidates
		/// for its trigger type, and a second call before then replaces the earlier lists.
		/// </summary>
		public void PrepareScenarioUpdate(List<string> _ActivatedScenarios, List<string> _DeactivatedScenarios) {
			ActivatedScenarios = _ActivatedScenarios;
			DeactivatedScenarios = _DeactivatedScenarios;
			ScenariosUpdated = true;
		}

		/// <summary>
		/// Initializes each named reserved scenario not marked finished and appends it to
		/// ActiveScenarios without indexing it, so it fires only once its ID is also queued as
		/// activated; unknown IDs are ignored.
		/// </summary>
		public void PrepareScenarioActivation(List<string> ActivatedScenarioID) {

			for(int i = 0; i < ActivatedScenarioID.Count; i ++) {
				bool Found = false;
				for(int x = 0; x < WarInfo.ScenarioController.ReservedScenariosPrefabs.Count && !Found; x++) {
					WarScenario ActivatedScenarioPrefab = WarInfo.ScenarioController.ReservedScenariosPrefabs[x].GetComponent<WarScenario>();
					if(ActivatedScenarioPrefab.ScenarioID.Equals(ActivatedScenarioID[i])) {
						Found = true;
						if(!ActivatedScenarioPrefab.IsFinished) {
							WarScenario WarScenarioPrefab = ActivatedScenarioPrefab;
							WarScenarioPrefab.Init();
							WarInfo.ScenarioController.ActiveScenarios.Add(WarScenarioPrefab);
						}
					}
				}
			}
		}

		/// <summary>
		/// Activations are applied before deactivations, so an ID in both lists ends up removed.
		/// </summary>
		void UpdateScenario() {
			for(int i = 0; i < ActivatedScenarios.Count; i++) {
				ActivateReservedScenario(ActivatedScenarios[i]);
			}
			for(int i = 0; i < DeactivatedScenarios.Count; i++) {
				DeactivateScenario(DeactivatedScenarios[i]);
			}
		}

		/// <summary>
		/// Only indexes a scenario already in ActiveScenarios; an ID that is not active is ignored.
		/// </summary>
		void ActivateReservedScenario(string ScenarioID) {
			WarScenario activatedScenario = ActiveScenarios.Find(x => x.ScenarioID.Equals(ScenarioID));

			if(activatedScenario != null) {
				for(int i = 0; i < activatedScenario.ScenarioTriggers.Count; i ++) {
					if(ActiveScenarioAndTriggers.ContainsKey(activatedScenario.ScenarioTriggers[i].TriggerType)) {
						if(!ActiveScenarioAndTriggers[activatedScenario.ScenarioTriggers[i].TriggerType].Exists(x => x.ScenarioID.Equals(activatedScenario.ScenarioID)))
							ActiveScenarioAndTriggers[activatedScenario.ScenarioTriggers[i].TriggerType].Add(activatedScenario);
					} else {
						ActiveScenarioAndTriggers.Add(activatedScenario.ScenarioTriggers[i].TriggerType, new List<WarScenario>());
						ActiveScenarioAndTriggers[activatedScenario.ScenarioTriggers[i].TriggerType].Add(activatedScenario);
					}
				}
			}
		}

		/// <summary>
		/// An ID not yet active but matching a reserved prefab is marked finished, so
		/// PrepareScenarioActivation skips it until InitScenarios resets the flag.
		/// </summary>
		void DeactivateScenario(string ScenarioID) {
			WarScenario scenarioPrefab = ActiveScenarios.Find(x => x.ScenarioID.Equals(ScenarioID));
			if(scenarioPrefab == null) {
				bool Found = false;
				for(int x = 0; x < ReservedScenariosPrefabs.Count  && !Found; x++) {
					scenarioPrefab = ReservedScenariosPrefabs[x].GetComponent<WarScenario>();
					if(scenarioPrefab.ScenarioID.Equals(ScenarioID)) {
						Found = true;
						scenarioPrefab.IsFinished = true;
					}
				}
				if(Found)	return;
			}

			if(scenarioPrefab != null) {
				for(int i = 0; i < scenarioPrefab.ScenarioTriggers.Count; i++) {
					if(ActiveScenarioAndTriggers.ContainsKey(scenarioPrefab.ScenarioTriggers[i].TriggerType)) {
						List<WarScenario> triggerCandidates = ActiveScenarioAndTriggers[scenarioPrefab.ScenarioTriggers[i].TriggerType];
						if(triggerCandidates.Find(x => x.ScenarioID.Equals(scenarioPrefab.ScenarioID)) != null) {
							scenarioPrefab.DisableAllMarkers();

							triggerCandidates.Remove(scenarioPrefab);
							// Removing an emptied list lets ScenariosAct skip this trigger type
							// entirely through TryGetValue.
							if(triggerCandidates.Count == 0) {
								ActiveScenarioAndTriggers.Remove(scenarioPrefab.ScenarioTriggers[i].TriggerType);
							}
						}
					}
				}
				ActiveScenarios.Remove(scenarioPrefab);
			}
		}

		/// <summary>
		/// Coroutine: candidates are checked in index order, and each passing scenario's actions
		/// finish before the next check. The queued update runs after the loop so the candidate
		/// list is not changed while being walked; with no entry for the type, nothing runs and the
		/// queue waits.
		/// </summary>
		public IEnumerator ScenariosAct(ScenarioTriggerType TriggerType) {
			List<WarScenario> triggeredScenarioCandidates;

			if(ActiveScenarioAndTriggers.TryGetValue(TriggerType, out triggeredScenarioCandidates)) {
				for(int t = 0; t < triggeredScenarioCandidates.Count; t ++) {
					if(triggeredScenarioCandidates[t].Check()) {
						yield return StartCoroutine(triggeredScenarioCandidates[t].DoAllActions());
					}
				}

				if(ScenariosUpdated) {
					UpdateScenario();
					ScenariosUpdated = false;
				}
			}
		}

		/// <summary>
		/// Takes the tip instances back out of InitialScenariosPrefabs so the list holds only the
		/// configured scenarios again.
		/// </summary>
		public void ClearScenarioBodies() {
			if(TipPrefabs != null) {
				for(int i = 0; i < TipPrefabs.Count; i++) {
					InitialScenariosPrefabs.Remove(TipPrefabs[i]);
				}
			}
		}

		public void EndWarReward() {
			EventManager.Instance.TriggerEvent(new TreasureChestEvent(WarReward));
		}

		/// <summary>
		/// Case-insensitive match over active scenarios only, e.g. "Intro" finds a scenario with ID
		/// "INTRO"; returns null when none matches.
		/// </summary>
		public WarScenario GetScenarioFromID(string ID) {
			string IDlow = ID.ToLower();
			return ActiveScenarios.Find(x=>x.ScenarioID.ToLower().Equals(IDlow));
		}
	}
}
