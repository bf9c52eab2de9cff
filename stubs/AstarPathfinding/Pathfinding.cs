// Stand-in for the A* Pathfinding Project (Pathfinding namespace and AstarPath). It is not that library.
// The game calls none of its pathfinding; the types below are only named by the delegate declarations
// in src/Pathfinding/Enums.cs (a file of the library that the game carries), so they hold nothing.
using UnityEngine;

/// <summary>The scene's pathfinding object.</summary>
public class AstarPath : MonoBehaviour
{
}

namespace Pathfinding
{
    /// <summary>A path request and its result.</summary>
    public abstract class Path
    {
    }

    /// <summary>A node of a graph.</summary>
    public abstract class GraphNode
    {
    }

    /// <summary>A graph of nodes.</summary>
    public abstract class NavGraph
    {
    }

    /// <summary>How far a graph scan has come.</summary>
    public struct Progress
    {
    }
}
