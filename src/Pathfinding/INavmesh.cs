namespace Pathfinding
{
	/** Assumes a navmesh-like structure which graph nodes can be represented with.
	 * This is used for both recast and navmesh graphs as they are pretty similar in many ways.
	 */
	public interface INavmesh {
		/** Calls the delegate for every node in the graph until it returns false */
		void GetNodes (GraphNodeDelegateCancelable del);
	}
}
