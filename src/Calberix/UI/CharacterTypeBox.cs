/*
 * Base for colored type indicator boxes; every method is a no-op until a subclass such as
 * ElementBox overrides it.
 */
using UnityEngine;

namespace Calberix.UI
{
    public class CharacterTypeBox : MonoBehaviour
    {
        public Color StrongColor;
        public Color WeakColor;
        public Color NeutralColor;

        public virtual void SetStrong() { }
        public virtual void SetWeak() { }
        public virtual void SetStrongWeak() { }
        public virtual void SetNeutral() { }
        public virtual void SetType(object newType) { }
    }
}
