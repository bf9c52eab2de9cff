/*
 * One edge from a grid: the neighboring grid, the road drawn between them, and the direction
 * toward it. Because this is a struct, a copy read from a list must be written back for changes to
 * stick.
 */
using UnityEngine;

namespace Calberix.War
{
    [System.Serializable]
    public struct GridNeighbor
    {
        /// <summary>
        /// Adds an inspector context menu entry on this field that runs Clear.
        /// </summary>
        [ContextMenuItem("Clear", "Clear")]
        public Grid NeighborGrid;
        public GridConnection Line;
        public WarDirection Direction;
        public Grid Destination { get { return NeighborGrid; } }

        public GridNeighbor(Grid neighborGrid, GridConnection line, WarDirection direction)
        {
            NeighborGrid = neighborGrid;
            Line = line;
            Direction = direction;
        }

        public void Clear()
        {
            NeighborGrid = null;
            Line = null;
        }
    }
}
