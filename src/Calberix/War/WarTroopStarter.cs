/*
 * Serializable setup data for a war. WarTroopStarter holds each faction's banner, color, starting
 * troop count and morale, plus the allied base grids. TroopStarter places one troop by ID on a
 * grid with a facing, and GridWithNavigation maps a grid to the grid IDs reached by each
 * directional input.
 */
using System;
using UnityEngine;

// Used this fo the starting troop stuff across state

namespace Calberix.War {
    [Serializable]
    public class WarTroopStarter {
        public Sprite AllyBanner;
        public Color AllyColor;
        public int AllyStartingTroop;

        public Sprite Enemy1Banner;
        public Color Enemy1Color;
        public int Enemy1StartingTroop;

        public Sprite Enemy2Banner;
        public Color Enemy2Color;
        public int Enemy2StartingTroop;

        public Sprite Enemy3Banner;
        public Color Enemy3Color;
        public int Enemy3StartingTroop;

        // 0-1
        public float AllyStartingMorale;
        public float Enemy1StartingMorale;
        public float Enemy2StartingMorale;
        public float Enemy3StartingMorale;

        public Grid[] AllyBaseGrids;
    }

    [Serializable]
    public class TroopStarter {
        public string TroopUniqueID;
        public int GridID;
        public WarDirection Direction;

        /// <summary>
        /// Defaults to an empty ID, grid 0 and a random facing.
        /// </summary>
        public TroopStarter() {
            TroopUniqueID = string.Empty;
            GridID = 0;
            Direction = WarDirection.Random;
        }
    }

    [Serializable]
    public class GridWithNavigation {
        public int GridID;
        public int UpInputGridID;
        public int RightInputGridID;
        public int DownInputGridID;
        public int LeftInputGridID;
    }
}
