/*
 * Exposes four inspector-set colors through a static Instance that points at the last enabled
 * component and is cleared on disable.
 */
using UnityEngine;

namespace Calberix.War
{
    public class WarColorReference : MonoBehaviour
    {
        public static WarColorReference Instance;

        public Color Blue;
        public Color Red;
        public Color Green;
        public Color Yellow;

        private void OnEnable()
        {
            Instance = this;
        }

        private void OnDisable()
        {
            Instance = null;
        }
    }
}
