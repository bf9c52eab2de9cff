using Pathfinding;

namespace Pathfinding {
	/** Optimizing the heuristic.
	 * \astarpro
	 *
	 * A heuristic needs to be admissible for the pathfinding to be able to return correct paths.
	 * This means that it may never overestimate the cost to the target.
	 * Some areas on a graph can have a very low penalty, and this will in some cases make it required
	 * for the heuristic to take this into account in order to return correct paths.
	 *
	 * As a countermeasure it is possible to run a short Dijkstra search to try to find the lowest penalty in the graph.
	 * This value can then be used at the start of the path to make the heuristic acceptable again.
	 *
	 * Different methods are available for calculating the heuristic, depending on the characteristics of your graphs
	 * at runtime, you might want to choose one method or another to improve performance.
	 * Often the story is between which one is faster to compute: one that has a highly accurate heuristic, or one that has
	 * less accurate heuristic, but much faster to compute.
	 *
	 * In many cases this is not a problem much to worry about, especially not for smaller games.
	 * But when you have optimized all other things, this can give a nice performance boost.
	 *
	 * \note This needs to recalculate the penalty any time the graph is updated
	 * as the taken penalty may have been changed by the graph update.
	 * This is great if you are making changes during runtime at designated places you can just
	 * make a recalculation call right after the graph update.
	 *
	 * This recalculation is done when it is necessary, during the next path request that actually needs it.
	 * After that it is stored in the path handler until it is invalidated by a new graph update.
	 * This means that if you are using more than one PathProcessor each one of them may (read: will) calculate
	 * their own respective penalties.
	 *
	 * \see #AstarPath.EndCalculationOnMainThread for information regarding if you are using more than one PathProcessor
	 * \see #RecalculateHeuristics
	 */
	public enum HeuristicOptimizationMode
	{
		/** No optimization will be used. */
		None,
		/** Sample some random points on the graph to calculate the penalties on.
		 * Randomized method.
		 * This also has a constant overhead per path which is more significant (but still not much).
		 */
		Random,
		/** Randomized Uniform method.
		 * Samples a number of points spread out over the graph. This is likely to be a bit more accurate
		 * than the Random method, but it might also be more variable in its calculation times.
		 * This also has a constant overhead per path which is more significant (but still not much).
		 */
		RandomSpreadOut,
		/** Calculate the penalty given an array of nodes to use as start points.
		 * A bit tricky to use, but can be useful if you have a very good idea of what nodes need to be calculated
		 * on to get a good heuristic.
		 */
		Custom
	}
}
