using UnityEngine;

namespace Calberix.War {
    /// <summary>
    /// Returns this object to the pool once its particle system has finished.
    /// </summary>
    public class WarParticleAutoDestroy : MonoBehaviour {

        public ParticleSystem Trigger;
        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {
            // With no Trigger set, the object is never returned automatically.
            if(Trigger && !Trigger.IsAlive()) {
                DestroyAPSThis();
            }
        }

        public void DestroyAPSThis() {
            BattlePoolingSystem.DestroyAPS(gameObject, true);
        }
    }
}
