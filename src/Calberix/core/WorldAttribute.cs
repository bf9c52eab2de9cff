/*
 * Serializable record that pairs an ID and a misc attribute with a value.
 */
using System;

namespace Calberix.core
{
    [Serializable]
    public class WorldAttribute
    {
        public int _ID;
        public int _MiscAttribute;
        public int _Value;
    }
}
