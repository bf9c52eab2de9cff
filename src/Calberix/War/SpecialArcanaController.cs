/*
 * Holds target grids, a caster and a WarArcana as public fields, with no methods.
 */
using System.Collections.Generic;
using UnityEngine;
using Dreamteck.Splines;
using Calberix.core;

namespace Calberix.War
{
    public class SpecialArcanaController : MonoBehaviour
    {
        public List<Grid> ArcanaTargets;
        public WarCharacter ArcanaCaster;
        public WarArcana ArcanaInUse;
    }
}
