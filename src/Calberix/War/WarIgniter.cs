/*
 * Sets up a war battle by taking the arena prefab named after WarID from the battle pool and
 * parenting it under this object; outside testing mode it first registers that prefab from the war
 * arena asset bundle. It then stores the transition data in WarInfo and starts a coroutine. The
 * coroutine runs StartWar only after WarInfo.WarDataComplete sees its listed controllers and
 * TransData set. StartWar initializes those controllers in a fixed sequence. The two InitiateWar
 * overloads differ only in the TransitionData they store.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Pathfinding;
using System;

namespace Calberix.War {

    public class WarIgniter : MonoBehaviour {

        /// <summary>
        /// When empty, no table is spawned, and only the data assignment and start sequence run.
        /// </summary>
        public string WarID;
        /// <summary>
        /// Kept so that a repeated call can return the earlier table to the pool before spawning
        /// the new one.
        /// </summary>
        GameObject warTable;
        /// <summary>
        /// Loaded on the first prefab registration that needs it, then reused from this field.
        /// </summary>
        AssetBundle _WarArenaBundle;

        // this is used for God Mode and other direct war trigger
        public void InitiateWar(TransitionData transitionData) {
            if(!WarID.Equals(string.Empty)) {
                if(warTable != null) {
                    BattlePoolingSystem.DestroyAPS(warTable, true);
                }

                // For example, WarID "3" gives "War Table 3", which must name both the bundle
                // asset and the pool entry.
                string newWarTable = "War Table " + WarID;
                if(GlobalGameStatus.Instance.IsTesting) {
                    // testing usually needed players to test all map at once, no pooling and destroy system in testing
                }
                else {
                    // The prefab is registered with a pool size of one only when no entry of that
                    // name exists, so later wars reuse it.
                    if(!BattlePoolingSystem.Instance.IsExist(newWarTable)) {
                        if(_WarArenaBundle == null) {
                            _WarArenaBundle = AssetBundleManager.GetBundle(AssetBundleManager.AssetBundleType.WarArena);
                        }
                        GameObject prefab = _WarArenaBundle.LoadAsset<GameObject>(newWarTable);
                        BattlePoolingSystem.Instance.Add(new BattlePoolingSystem.PoolingItems(prefab, 1));
                    }
                }

                warTable = BattlePoolingSystem.Instance.InstantiateAPS(newWarTable);
                warTable.transform.SetParent(transform);
            }

            // WarDataComplete also requires TransData to be non-null, so the coroutine below
            // cannot finish without this assignment.
            WarInfo.TransData = transitionData;

            if(_WarArenaBundle != null) {
                // Unload(false) releases the bundle but keeps assets already loaded from it, so
                // the pooled prefab stays usable.
                _WarArenaBundle.Unload(false);
            }
            StartCoroutine(WaitUntilComponentReady());
        }

        // this one is the normal WarIgniter, that strictly needed wwise Bank to be loaded
        public void InitiateWar() {
            if(!WarID.Equals(string.Empty)) {
                if(warTable != null) {
                    BattlePoolingSystem.DestroyAPS(warTable, true);
                }

                string newWarTable = "War Table " + WarID;
                if(GlobalGameStatus.Instance.IsTesting) {
                    // testing usually needed players to test all map at once, no pooling and destroy system in testing
                }
                else {
                    if(!BattlePoolingSystem.Instance.IsExist(newWarTable)) {
                        if(_WarArenaBundle == null) {
                            _WarArenaBundle = AssetBundleManager.GetBundle(AssetBundleManager.AssetBundleType.WarArena);
                        }
                        GameObject prefab = _WarArenaBundle.LoadAsset<GameObject>(newWarTable);
                        BattlePoolingSystem.Instance.Add(new BattlePoolingSystem.PoolingItems(prefab, 1));
                    }
                }

                warTable = BattlePoolingSystem.Instance.InstantiateAPS(newWarTable);
                warTable.transform.SetParent(transform);
            }

            // A fresh TransitionData is stored because WarDataComplete waits for a non-null value.
            WarInfo.TransData = new TransitionData();

            if(_WarArenaBundle != null) {
                _WarArenaBundle.Unload(false);
            }

            StartCoroutine(WaitUntilComponentReady());
        }

        private void OnDisable() {
        }

        IEnumerator WaitUntilComponentReady() {
            // WaitUntil re-checks this each frame. WarStrengthWeakness, for one, publishes itself
            // only after its icons are built, so StartWar cannot run before that.
            yield return new WaitUntil(() => WarInfo.WarDataComplete());
            StartWar();
        }

        void StartWar() {
            WarInfo.CurrentWarID = WarID;

            if(GlobalGameStatus.Instance.IsTesting) {
                // Tester mode, we ignore the Awake function in the singleton and check immediately if there is no prefabs added
                WarPrefabs.Instance.CheckAndAdd();
            }
            WarInfo.WarUIController.Initiate();
            WarInfo.GridController.InitializeGrids();
            WarInfo.WarVisionController.InitAllVision();

            // The setter on this same object is assigned before PrepareParticipant is called.
            WarInfo.WarParticipant.DynamicGeneralSetter = GetComponent<WarDynamicGeneralSetter>();
            WarInfo.WarParticipant.PrepareParticipant();

            WarInfo.ScenarioController.InitScenarios();
            WarInfo.AIBrain.InitBrain();
            WarInfo.StateController.StartController();

            Cursor.visible = false;
            GameSetting.MouseCompeleteDisable = false;

            WwiseManager.Instance.PlayBG(WwiseManager.BGM.War_BGM);
        }
    }
}
