/*
 * Builds and maintains the on-screen war map: grid objects joined by road objects
 * (GridConnection), both tracked in DrawnGrids and DrawnConnections. Links between grids live in
 * each grid's Neighbors list of GridNeighbor structs. Creating a road rewrites the entries on both
 * ends so that each side points at the same GridConnection. ReconfigureMap and ReconfigureRoads
 * both rebuild the two lists by walking breadth-first from DrawnGrids[0]: the first lays grids out
 * deltaCoord apart starting at startingCoord, and the second creates any missing road objects.
 * InitiateMapVisibility sets the fog layers and fills AirRoads, which ToggleAirRoadVisibility
 * later shows or hides.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Calberix.War
{
    public class GridInitialDrawer : MonoBehaviour
    {
        public GameObject GridPrefab;
        public GameObject ConnectionPrefab;

        /// <summary>
        /// Base, red and green tints, passed together to a connection's SetColors whenever a road
        /// is drawn or redrawn.
        /// </summary>
        public Color RoadBaseColor;
        public Color GreenRoadColor;
        public Color RedRoadColor;

        /// <summary>
        /// Ground-road sprites; one is picked at random each time a road is drawn, so an empty list
        /// makes that indexing throw.
        /// </summary>
        public List<Sprite> NormalRoadSprites;
        public Sprite AirRoadSprite;

        public List<Grid> DrawnGrids;
        public List<GridConnection> DrawnConnections;
        /// <summary>
        /// Connections whose RoadStatus is FlyingAndRangeOnly, collected by InitiateMapVisibility
        /// and switched by ToggleAirRoadVisibility.
        /// </summary>
        public List<GridConnection> AirRoads;

        [SerializeField]
        private bool MapIsVisible = false;

        /// <summary>
        /// Groups of reserved objects; ActivateHiddenBatch takes a 1-based batch number, so batch 1
        /// is element 0.
        /// </summary>
        [SerializeField]
        private WarObjectsList[] HiddenObjectsBatches;

        /// <summary>
        /// World position given to DrawnGrids[0] when a reconfigure walk starts.
        /// </summary>
        [SerializeField]
        Vector3 startingCoord;

        /// <summary>
        /// Spacing between adjacent grids on each axis; diagonal neighbors are offset by it on both
        /// x and z.
        /// </summary>
        public float deltaCoord;

        /// <summary>
        /// Without fog, every grid and road is put on a visible layer and fog tracking is turned
        /// off. With fog, only objects that no vision handler currently sees are moved to the
        /// invisible layer, and then tracking is turned back on.
        /// </summary>
        public void InitiateMapVisibility()
        {
            // Rebuilt on every call so it follows the current RoadStatus values; a status changed
            // later is picked up only on the next call.
            AirRoads = new List<GridConnection>();
            if (MapIsVisible)
            {
                for (int i = 0; i < DrawnGrids.Count; i++)
                {
                    DrawnGrids[i].gameObject.layer = WarInfo.WarVisionController.gridLayer;
                    // If the component was enabled, disabling it runs HideableByFog.OnDisable,
                    // which empties its seeThis list.
                    DrawnGrids[i].GetComponent<HideableByFog>().enabled = false;
                }

                for (int i = 0; i < DrawnConnections.Count; i++)
                {
                    DrawnConnections[i].gameObject.layer = WarInfo.WarVisionController.visibleLayer;
                    DrawnConnections[i].GetComponent<HideableByFog>().enabled = false;
                    DrawnConnections[i].SetColors();
                    if (DrawnConnections[i].RoadStatus == ConnectionStatus.FlyingAndRangeOnly)
                        AirRoads.Add(DrawnConnections[i]);
                }
            }
            else
            {
                for (int i = 0; i < DrawnGrids.Count; i++)
                {
                    // Checked before the component is re-enabled, so grids that are already seen
                    // keep their layer.
                    if (DrawnGrids[i].GetComponent<HideableByFog>().seeThis.Count == 0)
                        CalberixUtility.SetLayer(DrawnGrids[i].gameObject, WarInfo.WarVisionController.invisibleLayer);
                    DrawnGrids[i].GetComponent<HideableByFog>().enabled = true;
                }

                for (int i = 0; i < DrawnConnections.Count; i++)
                {
                    if (DrawnConnections[i].GetComponent<HideableByFog>().seeThis.Count == 0)
                        CalberixUtility.SetLayer(DrawnConnections[i].gameObject, WarInfo.WarVisionController.invisibleLayer);
                    DrawnConnections[i].SetColors();
                    DrawnConnections[i].GetComponent<HideableByFog>().enabled = true;
                    if (DrawnConnections[i].RoadStatus == ConnectionStatus.FlyingAndRangeOnly)
                        AirRoads.Add(DrawnConnections[i]);
                }
            }
        }
        
        /// <summary>
        /// Recomputes position, angle, length and sprite of every road from rootGrid from the
        /// grids' current world positions.
        /// </summary>
        public void FlexibleNeighborRedraw(Grid rootGrid)
        {
            for (int j = 0; j < rootGrid.Neighbors.Count; j++)
            {
                ConnectionRedraw(rootGrid, rootGrid.Neighbors[j]);
            }
        }

        private void ConnectionRedraw(Grid rootGrid, GridNeighbor neighbor)
        {
            // Offset from root to neighbor; the road sits at its midpoint, just above the ground
            // at y 0.01.
            Vector3 neighborPos = neighbor.NeighborGrid.transform.position - rootGrid.transform.position;

            Vector3 connPos = (rootGrid.transform.position) + (neighborPos / 2);

            neighbor.Line.transform.position = new Vector3(connPos.x, 0.01f, connPos.z);

            // Angle of the offset in the x-z plane, in degrees, turned into a yaw of 90 minus it.
            // A neighbor due east (x 5, z 0) gives angle 0 and yaw 90; one due north gives angle
            // 90 and yaw 0.
            float rotangle = Mathf.Atan2(neighborPos.z, neighborPos.x) * 180 / 3.1415927f;

            neighbor.Line.transform.localRotation = Quaternion.Euler(new Vector3(90, ((-rotangle) + 90), 0));
            // Length scale is the distance divided by 5: grids 10 units apart give a y scale of 2,
            // while the width stays 2.
            float scale = Vector3.Distance(rootGrid.transform.position, neighbor.NeighborGrid.transform.position) / 5;

            neighbor.Line.transform.localScale = new Vector3(2, scale);

            // Status value 0 and Hidden get a random ground sprite; every other status gets the
            // air-road sprite.
            if (neighbor.Line.GetComponent<GridConnection>().RoadStatus == 0 || neighbor.Line.GetComponent<GridConnection>().RoadStatus == ConnectionStatus.Hidden)
                neighbor.Line.GetComponent<GridConnection>().SetBaseSprite(NormalRoadSprites[Random.Range(0, NormalRoadSprites.Count)]);
            else
                neighbor.Line.GetComponent<GridConnection>().SetBaseSprite(AirRoadSprite);
            neighbor.Line.GetComponent<GridConnection>().SetColors(RoadBaseColor, RedRoadColor, GreenRoadColor);
        }

        /// <summary>
        /// Returns the x and z components as a 2D vector without changing its length.
        /// </summary>
        private Vector2 getNormalizedVector(Vector3 gridPos)
        {
            return new Vector2(gridPos.x, gridPos.z);
        }

        /// <summary>
        /// Activates every object in one batch. An object with a Grid is handled as a grid;
        /// otherwise it is handled as a GridConnection if it has one. Objects with neither
        /// component are skipped.
        /// </summary>
        public void ActivateHiddenBatch(int batchNum)
        {
            int currBatch = batchNum - 1;
            for(int i=0;i< HiddenObjectsBatches[currBatch].Objects.Length;i++)
            {
                Grid g = HiddenObjectsBatches[currBatch].Objects[i].GetComponent<Grid>();
                if(g != null)
                    g.ActivateFromReserved();
                else
                {
                    GridConnection c = HiddenObjectsBatches[currBatch].Objects[i].GetComponent<GridConnection>();
                    if(c != null)
                        c.ActivateFromReserved();
                }
            }
        }

        /// <summary>
        /// Constructs var "currentMoveableGrids", made for resorting DrawnGrids
        /// </summary>
        public void ResortGrids()
        {
            List<Grid> currentMoveableGrids = new List<Grid>();
            for(int i=0;i<DrawnGrids.Count;i++)
            {
                // Unity's overloaded == also treats destroyed objects as null, so destroyed grids
                // are dropped here as well.
                if(DrawnGrids[i]!=null)
                    currentMoveableGrids.Add(DrawnGrids[i]);
            }
            DrawnGrids = currentMoveableGrids;

            List<GridConnection> currentMoveableGridConnections = new List<GridConnection>();
            for (int i = 0; i < DrawnConnections.Count; i++)
            {
                if (DrawnConnections[i] != null)
                {
                    // Renames each remaining road from its end grids; grids 3 and 7 give
                    // "Connection 3 7".
                    DrawnConnections[i].name = "Connection " + DrawnConnections[i].FirstGrid.ID + " " + DrawnConnections[i].SecondGrid.ID;
                    currentMoveableGridConnections.Add(DrawnConnections[i]);
                }
            }
            DrawnConnections = currentMoveableGridConnections;
        }

        /// <summary>
        /// Method for Sim Mode, repositioning the grids outward from the first grid
        /// according to their neighbor directions,
        /// and redrawing the visual of the roads.
        /// </summary>
        public void ReconfigureMap()
        {
            // Needs a non-empty DrawnGrids. Its first grid becomes the root of a breadth-first
            // walk, and both lists are refilled in visiting order, so grids not reachable from the
            // root drop out of them.
            List<Grid> searchList = new List<Grid>() { DrawnGrids[0] };
            DrawnGrids.Clear();
            DrawnConnections.Clear();
            searchList[0].transform.position = startingCoord;
            DrawnGrids.Add(searchList[0]);
            while (searchList.Count > 0)
            {
                Grid rootGrid = searchList[0];
                foreach (GridNeighbor gn in rootGrid.Neighbors)
                {
                    // Grids are matched by ID. A grid that is already placed is not moved again,
                    // so the first path that reaches a grid fixes its position.
                    if (DrawnGrids.Find(x => x.ID == gn.NeighborGrid.ID) == null)
                    {
                        ReconfigureNeighbors(rootGrid, gn);
                        searchList.Add(gn.NeighborGrid);
                    }
                    // A shared road appears in both grids' Neighbors lists; this check handles it
                    // once, from whichever end is visited first.
                    if (!DrawnConnections.Contains(gn.Line))
                    {
                        ReconfigureConnections(rootGrid, gn);
                        // Runs after the neighbor has been positioned, and replaces the position
                        // and scale set just before with values based on the actual grid
                        // positions.
                        ConnectionRedraw(rootGrid, gn);
                    }
                }
                searchList.Remove(rootGrid);
            }
        }


        /// <summary>
        /// Nudges each grid by up to 0.6 on x and z, then redraws its roads with new random
        /// sprites. A road is redrawn again when its later end moves, so it ends up matching both
        /// final positions.
        /// </summary>
        public void RerandomRoadsAndShakeGrids()
        {
            for(int i=0;i< DrawnGrids.Count;i++)
            {
                DrawnGrids[i].transform.localPosition += new Vector3(Random.Range(-.6f, .6f), 0, Random.Range(-.6f, .6f));

                FlexibleNeighborRedraw(DrawnGrids[i]);
            }
        }
        /// <summary>
        /// Each road is redrawn once from each of its ends; the later redraw in list order sets the
        /// final sprite.
        /// </summary>
        public void RedrawRoads()
        {
            for (int i = 0; i < DrawnGrids.Count; i++)
            {
                FlexibleNeighborRedraw(DrawnGrids[i]);
            }
        }
        public void ReconfigureRoads()
        {
            // Uses the same breadth-first walk as ReconfigureMap, but only the first grid is
            // moved; each visited grid gets road objects for any neighbor entry that has none.
            List<Grid> searchList = new List<Grid>() { DrawnGrids[0] };
            DrawnGrids.Clear();
            DrawnConnections.Clear();

            searchList[0].transform.position = startingCoord;
            DrawnGrids.Add(searchList[0]);
            while (searchList.Count > 0)
            {
                Grid currGrid = searchList[0];

                DrawRoad(currGrid);

                foreach (GridNeighbor gn in currGrid.Neighbors)
                {
                    if (DrawnGrids.Find(x => x.ID == gn.NeighborGrid.ID) == null)
                    {
                        // Grids are added when queued, not when visited, so a grid reachable by
                        // several paths is queued only once.
                        DrawnGrids.Add(gn.NeighborGrid);
                        searchList.Add(gn.NeighborGrid);
                    }
                }

                searchList.Remove(currGrid);
            }
        }

        /// <summary>
        /// Places the neighbor one lattice step from rootGrid in its Direction; NorthEast with
        /// deltaCoord 5 adds 5 to both x and z.
        /// </summary>
        private void ReconfigureNeighbors(Grid rootGrid, GridNeighbor neighbor)
        {
            Vector2 newPos = getDeltaPosFromDirection(neighbor.Direction);
            neighbor.NeighborGrid.transform.position = rootGrid.transform.position + new Vector3(newPos.x, 0, newPos.y);
            DrawnGrids.Add(neighbor.NeighborGrid);
        }

        private void ReconfigureConnections(Grid rootGrid, GridNeighbor neighbor)
        {
            Vector2 connPos = getDeltaPosFromDirection(neighbor.Direction);

            float Scale = getConnectionScale(neighbor.Direction);
            neighbor.Line.transform.position = rootGrid.transform.position + new Vector3(connPos.x / 2, 0, connPos.y / 2);
            neighbor.Line.transform.localScale = new Vector3(Scale, 0.08f);
            DrawnConnections.Add(neighbor.Line);
        }

        /// <summary>
        /// Creates a road for each of rootGrid's neighbor entries that has no Line and links both
        /// ends to it; entries that already have a road are only recorded in DrawnConnections.
        /// </summary>
        private void DrawRoad(Grid rootGrid)
        {
            List<GridNeighbor> neighbors = new List<GridNeighbor>();
            for (int i = 0; i < rootGrid.Neighbors.Count; i++)
            {
                if (rootGrid.Neighbors[i].Line == null)
                {
                    Vector2 connPos = getDeltaPosFromDirection(rootGrid.Neighbors[i].Direction);

                    float Scale = getNewConnectionScale(rootGrid.Neighbors[i].Direction);
                    Vector3 connRot = new Vector3(90, getRoadRotation(rootGrid.Neighbors[i].Direction));

                    GridConnection currLine = 
                        ((GameObject)Instantiate(ConnectionPrefab, rootGrid.transform.position 
                            + new Vector3(connPos.x / 2, -0.01f, connPos.y / 2), Quaternion.Euler(connRot))).GetComponent<GridConnection>();
                    currLine.transform.localScale = new Vector3(Scale, Scale);
                    currLine.transform.SetParent(transform);
                    currLine.name = "Connection " + rootGrid.ID + " " + rootGrid.Neighbors[i].NeighborGrid.ID;

                    currLine.FirstGrid = rootGrid;
                    currLine.SecondGrid = rootGrid.Neighbors[i].NeighborGrid;

                    currLine.GetComponent<GridConnection>().SetColors(RoadBaseColor, RedRoadColor, GreenRoadColor);
                    currLine.SetBaseSprite(NormalRoadSprites[Random.Range(0, NormalRoadSprites.Count)]);
                    DrawnConnections.Add(currLine);

                    // GridNeighbor is a struct, so the neighbor's entry pointing back at rootGrid
                    // is swapped for a new one carrying this road. When the walk reaches that
                    // neighbor, its entry already has a Line, so no second road is made.
                    GridNeighbor revNeighbor = rootGrid.Neighbors[i].NeighborGrid.Neighbors.Find(x => x.NeighborGrid.ID == rootGrid.ID);
                    WarDirection revDirection = revNeighbor.Direction;
                    rootGrid.Neighbors[i].NeighborGrid.Neighbors.Remove(revNeighbor);
                    rootGrid.Neighbors[i].NeighborGrid.Neighbors.Add(new GridNeighbor(rootGrid, currLine, revDirection));

                    // rootGrid's entries are rebuilt in a fresh list, keeping their order, and
                    // swapped in after the loop.
                    neighbors.Add(new GridNeighbor(rootGrid.Neighbors[i].NeighborGrid, currLine, rootGrid.Neighbors[i].Direction));
                }
                else
                {
                    if (!DrawnConnections.Contains(rootGrid.Neighbors[i].Line))
                        DrawnConnections.Add(rootGrid.Neighbors[i].Line);
                    neighbors.Add(rootGrid.Neighbors[i]);
                }
            }

            // The new list holds one entry per original entry, so it replaces Neighbors whenever
            // rootGrid has any neighbor.
            if (neighbors.Count > 0)
                rootGrid.Neighbors = neighbors;
        }

        /// <summary>
        /// Straight directions and None give deltaCoord/5, and diagonals give 1.5 times that;
        /// deltaCoord 5 gives 1 and 1.5.
        /// </summary>
        private float getNewConnectionScale(WarDirection direction)
        {
            if (direction == WarDirection.None || direction == WarDirection.North || direction == WarDirection.East || direction == WarDirection.South || direction == WarDirection.West)
                return deltaCoord / 5;
            else
                return (deltaCoord / 5 * 1.5f);
        }

        /// <summary>
        /// Opposite directions share an angle because a road looks the same from both ends. North
        /// and any unlisted value reach the final return 0, the same as South.
        /// </summary>
        private float getRoadRotation(WarDirection direction)
        {
            if (direction == WarDirection.None || direction == WarDirection.South)
                return 0;
            else if (direction == WarDirection.NorthEast || direction == WarDirection.SouthWest)
                return 45;
            else if (direction == WarDirection.East || direction == WarDirection.West)
                return 90;
            else if (direction == WarDirection.SouthEast || direction == WarDirection.NorthWest)
                return 135;

            return 0;
        }

        /// <summary>
        /// None, East, South and West give deltaCoord minus 0.5; every other value, North included,
        /// gives 1.3 times deltaCoord. For deltaCoord 5 these are 4.5 and 6.5.
        /// </summary>
        private float getConnectionScale(WarDirection direction)
        {
            if (direction == WarDirection.None || direction == WarDirection.East || direction == WarDirection.South || direction == WarDirection.West)
                return deltaCoord - 0.5f;
            else
                return (deltaCoord + 0.3f * deltaCoord);
        }

        /// <summary>
        /// Maps a direction to its lattice offset, with the vector's y standing for world z; None
        /// gives (0,0).
        /// </summary>
        private Vector2 getDeltaPosFromDirection(WarDirection direction)
        {
            float deltaX = 0;
            float deltaY = 0;
            switch (direction)
            {
                case WarDirection.North:
                    deltaY = deltaCoord;
                    break;
                case WarDirection.NorthEast:
                    deltaY = deltaCoord;
                    deltaX = deltaCoord;
                    break;
                case WarDirection.East:
                    deltaX = deltaCoord;
                    break;
                case WarDirection.SouthEast:
                    deltaY = -1 * deltaCoord;
                    deltaX = deltaCoord;
                    break;
                case WarDirection.South:
                    deltaY = -1 * deltaCoord;
                    break;
                case WarDirection.SouthWest:
                    deltaY = -1 * deltaCoord;
                    deltaX = -1 * deltaCoord;
                    break;
                case WarDirection.West:
                    deltaX = -1 * deltaCoord;
                    break;
                case WarDirection.NorthWest:
                    deltaY = deltaCoord;
                    deltaX = -1 * deltaCoord;
                    break;
            }
            return new Vector2(deltaX, deltaY);
        }

        /// <summary>
        /// Adds a road for one of rootGrid's neighbor entries, and a new grid too when the entry
        /// has none; an entry that already has both a grid and a line is left alone.
        /// </summary>
        public void DrawNeighborFromGrid(Grid rootGrid, GridNeighbor neighbor)
        {
            if(neighbor.NeighborGrid != null && neighbor.Line != null)
            {
                return;
            }

            float deltaX = 0;
            float deltaY = 0;
            float deltaScale = 1;
            float deltaRot = 0;

            WarDirection revDirection = WarDirection.None;

            // Besides the offset, each case sets the road's scale (1 straight, 1.5 diagonal), its
            // angle, and the direction pointing back to rootGrid; None keeps the zero defaults.
            switch (neighbor.Direction)
            {
                case WarDirection.North:
                    deltaY = deltaCoord;
                    deltaScale = 1;
                    deltaRot = 0;
                    revDirection = WarDirection.South;
                    break;
                case WarDirection.NorthEast:
                    deltaY = deltaCoord;
                    deltaX = deltaCoord;
                    deltaScale = 1.5f;
                    deltaRot = 45;
                    revDirection = WarDirection.SouthWest;
                    break;
                case WarDirection.East:
                    deltaX = deltaCoord;
                    deltaScale = 1;
                    deltaRot = 90;
                    revDirection = WarDirection.West;
                    break;
                case WarDirection.SouthEast:
                    deltaY = -1 * deltaCoord;
                    deltaX = deltaCoord;
                    deltaScale = 1.5f;
                    deltaRot = 135;
                    revDirection = WarDirection.NorthWest;
                    break;
                case WarDirection.South:
                    deltaY = -1 * deltaCoord;
                    deltaScale = 1;
                    deltaRot = 0;
                    revDirection = WarDirection.North;
                    break;
                case WarDirection.SouthWest:
                    deltaY = -1 * deltaCoord;
                    deltaX = -1 * deltaCoord;
                    deltaScale = 1.5f;
                    deltaRot = 45;
                    revDirection = WarDirection.NorthEast;
                    break;
                case WarDirection.West:
                    deltaX = -1 * deltaCoord;
                    deltaScale = 1;
                    deltaRot = 90;
                    revDirection = WarDirection.East;
                    break;
                case WarDirection.NorthWest:
                    deltaY = deltaCoord;
                    deltaX = -1 * deltaCoord;
                    deltaScale = 1.5f;
                    deltaRot = 135;
                    revDirection = WarDirection.SouthEast;
                    break;
            }

            Grid currGrid = new Grid();
            Vector3 connRot = new Vector3(90, deltaRot, 0);

            if(neighbor.NeighborGrid == null)
            {
                Vector3 currPos = rootGrid.transform.position + new Vector3(deltaX, 0, deltaY);
                currGrid = ((GameObject)Instantiate(GridPrefab, currPos, Quaternion.Euler(new Vector3(90, 0, 0)))).GetComponent<Grid>();
                currGrid.transform.SetParent(transform);
                // The ID follows the list length, so with 12 drawn grids the new one gets ID 13;
                // IDs stay unique only while the existing ones run from 1 to the list length.
                currGrid.ID = DrawnGrids.Count + 1;
                currGrid.name = "Grid " + currGrid.ID;
                DrawnGrids.Add(currGrid);
            }
            else
            {
                currGrid = neighbor.NeighborGrid;
            }

            // The road sits halfway between the two grids, 0.01 below the root's height.
            GridConnection currLine = ((GameObject)Instantiate(ConnectionPrefab, rootGrid.transform.position 
                + new Vector3(deltaX / 2, -0.01f, deltaY / 2), Quaternion.Euler(connRot))).GetComponent<GridConnection>();
            currLine.transform.localScale = new Vector3(deltaScale, deltaScale);
            currLine.transform.SetParent(transform);
            currLine.name = "Connection " + rootGrid.ID + " " + currGrid.ID;

            currLine.FirstGrid = rootGrid;
            currLine.SecondGrid = currGrid;

            currLine.GetComponent<GridConnection>().SetColors(RoadBaseColor, RedRoadColor, GreenRoadColor);
            currLine.SetBaseSprite(NormalRoadSprites[Random.Range(0, NormalRoadSprites.Count)]);
            DrawnConnections.Add(currLine);

            GridNeighbor revNeighbor = new GridNeighbor(rootGrid, currLine, revDirection);
            // The new or existing neighbor gets an entry pointing back at rootGrid through the
            // same road.
            currGrid.Neighbors.Add(revNeighbor);

            // The old entry is removed by value, since GridNeighbor is a struct, and replaced with
            // one holding both the grid and the road.
            rootGrid.Neighbors.Remove(neighbor);
            rootGrid.Neighbors.Add(new GridNeighbor(currGrid, currLine, neighbor.Direction));
        }

        /// <summary>
        /// Sets every air road's SpriteRenderer and its IsVisible flag to cansee.
        /// </summary>
        public void ToggleAirRoadVisibility(bool cansee)
        {
            for(int i=0;i<AirRoads.Count;i++)
            {
                if (cansee)
                {
                    AirRoads[i].GetComponent<SpriteRenderer>().enabled = true;
                    AirRoads[i].IsVisible = true;
                }
                else
                {
                    AirRoads[i].GetComponent<SpriteRenderer>().enabled = false;
                    AirRoads[i].IsVisible = false;
                }
            }
        }
    }

    /// <summary>
    /// Wraps one batch so it can be an element of a serialized array, since Unity does not
    /// serialize nested arrays directly.
    /// </summary>
    [System.Serializable]
    public class WarObjectsList
    {
        public GameObject[] Objects;
    }
}
