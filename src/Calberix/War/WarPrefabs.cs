/*
 * Holds the pooled prefabs the war scene needs, exposed through a static Instance while the
 * component is enabled. CheckAndAdd registers each pooling item and each particle with
 * BattlePoolingSystem only when its name is not yet present, so calling it again adds nothing.
 * StartWar calls it in testing mode. InstantiateAndPutInParent takes an instance from the pool and
 * moves it under the item's configured parent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Calberix.War {
    public class WarPrefabs : MonoBehaviour {

        public BattlePoolingSystem.PoolingItems BuffPopupItem;
        public BattlePoolingSystem.PoolingItems SmallPanelItem;
        public BattlePoolingSystem.PoolingItems VisionSphereItem;
        public BattlePoolingSystem.PoolingItems ObjectiveMarkerItem;
        public BattlePoolingSystem.PoolingItems ShadowPawnPartItem;
        public BattlePoolingSystem.PoolingItems HealthBarItem;
        public BattlePoolingSystem.PoolingItems WarCursorItem;

        /// <summary>
        /// Each particle is registered with a pool size of one, keyed by its GameObject name.
        /// </summary>
        public List<GameObject> Particles;

        public static WarPrefabs Instance;

        private void OnEnable() {
            // Instance is set on enable and cleared on disable, so it is null while this component
            // is inactive.
            Instance = this;
        }

        private void OnDisable() {
            Instance = null;
        }

        public void CheckAndAdd() {
            if(!BattlePoolingSystem.Instance.IsExist(BuffPopupItem.prefabname)) {
                BattlePoolingSystem.Instance.Add(BuffPopupItem);
            }            
            if(!BattlePoolingSystem.Instance.IsExist(SmallPanelItem.prefabname)) {
                BattlePoolingSystem.Instance.Add(SmallPanelItem);
            }            
            if(!BattlePoolingSystem.Instance.IsExist(VisionSphereItem.prefabname)) {
                BattlePoolingSystem.Instance.Add(VisionSphereItem);
            }            
            if(!BattlePoolingSystem.Instance.IsExist(ObjectiveMarkerItem.prefabname)) {
                BattlePoolingSystem.Instance.Add(ObjectiveMarkerItem);
            }            
            if(!BattlePoolingSystem.Instance.IsExist(ShadowPawnPartItem.prefabname)) {
                BattlePoolingSystem.Instance.Add(ShadowPawnPartItem);
            }            
            if(!BattlePoolingSystem.Instance.IsExist(HealthBarItem.prefabname)) {
                BattlePoolingSystem.Instance.Add(HealthBarItem);
            }
            if(!BattlePoolingSystem.Instance.IsExist(WarCursorItem.prefabname)) {
                BattlePoolingSystem.Instance.Add(WarCursorItem);
            }
            for(int i=0; i<Particles.Count; i++) {
                if(!BattlePoolingSystem.Instance.IsExist(Particles[i].name)) {
                    BattlePoolingSystem.Instance.Add(new BattlePoolingSystem.PoolingItems(Particles[i], 1));
                }
            }
        }

        public GameObject InstantiateAndPutInParent(BattlePoolingSystem.PoolingItems poolingItem) {
            GameObject go = BattlePoolingSystem.Instance.InstantiateAPS(poolingItem.prefabname);
            // The instance is reparented under poolingItem.parent's transform.
            go.transform.SetParent(poolingItem.parent.transform);
            return go;
        }
    }
}
