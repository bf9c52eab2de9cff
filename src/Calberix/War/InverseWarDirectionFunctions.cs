namespace Calberix.War
{
    /// <summary>
    /// Steps around the ring of the eight facings (see DirectionUtility).
    /// </summary>
    public static class InverseWarDirectionFunctions
    {
        /// <summary>
        /// The facing one step clockwise (NorthWest turns to North). None and Random stay as they
        /// are.
        /// </summary>
        public static WarDirection NextClockwise(WarDirection direction)
        {
            if (direction >= WarDirection.TOTAL)
            {
                return direction;
            }
            return (WarDirection)(((int)direction + 1) % (int)WarDirection.TOTAL);
        }
    }
}
