// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour, not Unity itself: the base of the UI components,
// with the engine messages as overridable methods.
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        /// <summary>True while the component is enabled on an object that is active in the hierarchy.</summary>
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}
