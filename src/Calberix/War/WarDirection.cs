namespace Calberix.War
{
    /// <summary>
    /// The eight facings of a grid connection, as the ring 0 to 7 that DirectionUtility walks
    /// (adding one turns clockwise, North is 0). TOTAL counts the eight facings; None means no
    /// facing and Random asks the grid to pick one of its neighbours.
    /// </summary>
    public enum WarDirection
    {
        North,
        NorthEast,
        East,
        SouthEast,
        South,
        SouthWest,
        West,
        NorthWest,
        TOTAL,
        None,
        Random
    }
}
