/** Euclidean, Manhattan or Diagonal heuristics */
public enum Heuristic {
	/** Manhattan distance, as if you would have to walk over the edges of squares */
	Manhattan,
	/** Diagonal distance, works as if you could walk between corners of squares.
	 * This will penalize e.g diagonal crossings between walls.
	 * See you movement script if you want to override this behaviour. */
	DiagonalManhattan,
	/** True euclidean distance */
	Euclidean,
	/** Disable heuristics, resulting in Dijkstra's Algorithm */
	None
}
