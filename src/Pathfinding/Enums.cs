using UnityEngine;

/// <summary>
/// Created is pinned to 0; the rest follow at 1 to 4 in declared order.
/// </summary>
public enum PathState
{
	Created = 0,
    PathQueue,
    Processing,
	ReturnQueue,
	Returned
}

/** State of a path calculation.
 *
 * Starts out in the NotCalculated state and progresses to either Complete, Partial or Error.
 */
public enum PathCompleteState {
	/** Path has not yet been calculated or is still being calculated */
	NotCalculated,
	/** Path calculation ended in an error and no "useful" path could be calculated at all */
	Error,
	/** Path was calculated successfully */
	Complete,
	Partial
}

public enum PathLog {
	/** No path logging. Keeps the logging as lean as possible (minimal allocations) */
	None,
	/** Normal path log, only basic information (or error information for failed paths) */
	Normal,
	/** Logs more information about each path */
	Heavy,
	/** Logs lots of information. Use only for debugging */
	InGame,
	OnlyErrors
}

/// <summary>
/// Explicit values 0 to 6 keep each mode's integer fixed if members are reordered.
/// </summary>
public enum GraphDebugMode {
	Areas = 0,
	G = 1,
	H = 2,
	F = 3,
	Penalty = 4,
	Connections = 5,
	Tags = 6,
}

/** Threading mode for graph updates.
 * Especially used by the RecastGraph
 */
public enum GraphUpdateThreading {
	/** Only the Unity thread will be used */
	UnityThread,
	/** Other threads may be used to process the updates but only one at a time */
	SeparateThread,
	/** The Unity thread will be used for initialization, other threads for the updates */
	SeparateAndUnityInit
}

public delegate void OnPathDelegate (Pathfinding.Path p);

public delegate Vector3[] GetNextTargetDelegate (Pathfinding.Path p, Vector3 currentPosition);

public delegate void NodeDelegate (Pathfinding.GraphNode node);

public delegate void OnGraphDelegate (Pathfinding.NavGraph graph);

public delegate void OnScanDelegate (AstarPath script);

public delegate void OnScanStatus (Pathfinding.Progress progress);

namespace Pathfinding {
	/// <summary>
	/// Sphere is 0, the default for an unset collider type.
	/// </summary>
	public enum ColliderType {
		Sphere,
		Capsule,
		Ray
	}

	public delegate void GraphNodeDelegate (GraphNode node);

	/// <summary>
	/// Unlike GraphNodeDelegate, this returns bool so the caller can stop iterating early.
	/// </summary>
	public delegate bool GraphNodeDelegateCancelable (GraphNode node);
}
