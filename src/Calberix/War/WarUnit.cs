/*
 * A selection contract that returns a character and its grid, and the list of war unit classes,
 * with Unknown last.
 */
using Calberix.core;
using Calberix.database;
using UnityEngine;

namespace Calberix.War
{
    public interface ISelectable
    {
        RetrieveableInfo RetrieveInfo();
    }

    public struct RetrieveableInfo
    {
        public WarCharacter Character;
        public Grid Grid;
    }

    public enum WarClass
    {
        Mercenary,
        Bandit,
        Pikeman,
        Cavalry,
        Archer,
        Gryphon,
        Unknown
    }
}
