using Calberix.War;
using UnityEngine;
using Xunit;

namespace Calberix.Tests
{
    /// <summary>
    /// The war grid: how a unit turns between the eight facings (DirectionUtility).
    /// </summary>
    public class WarTests
    {
        public WarTests()
        {
            Engine.Reset();
        }

        [Fact]
        public void TurningClockwiseTakesTheFirstFacingReachedThatWay()
        {
            WarDirection[] roads = { WarDirection.West, WarDirection.East };

            Assert.Equal(WarDirection.East, DirectionUtility.ClosestDirection(WarDirection.North, roads, 1));
            Assert.Equal(WarDirection.West, DirectionUtility.ClosestDirection(WarDirection.North, roads, -1));
        }

        [Fact]
        public void TurningEitherWayTakesTheNearestFacingAndSkipsIgnoredOnes()
        {
            // From North: SouthEast is 3 steps clockwise, West 2 steps anticlockwise.
            WarDirection[] roads = { WarDirection.SouthEast, WarDirection.West };
            Assert.Equal(WarDirection.West, DirectionUtility.ClosestDirection(WarDirection.North, roads, 0));

            WarDirection[] ignored = { WarDirection.West };
            Assert.Equal(WarDirection.SouthEast, DirectionUtility.ClosestDirection(WarDirection.North, roads, 0, ignored));

            // Equally near either way: the earlier road in the list wins.
            WarDirection[] tie = { WarDirection.East, WarDirection.West };
            Assert.Equal(WarDirection.East, DirectionUtility.ClosestDirection(WarDirection.North, tie, 0));
        }

        [Fact]
        public void WithNoRoadAUnitKeepsItsFacingButAGridAsksForNone()
        {
            WarDirection[] none = new WarDirection[0];

            Assert.Equal(WarDirection.South, DirectionUtility.ClosestDirection(WarDirection.South, none, 0));
            Assert.Equal(WarDirection.None, DirectionUtility.ClosestDirection(WarDirection.South, none));
        }

        [Fact]
        public void AFacingSeesItselfAndItsTwoNeighbours()
        {
            Assert.Equal(new[] { WarDirection.NorthEast, WarDirection.East, WarDirection.SouthEast },
                DirectionUtility.GetDirectionNeighbour(WarDirection.East));
            // North wraps round to NorthWest.
            Assert.Equal(new[] { WarDirection.North, WarDirection.NorthEast, WarDirection.NorthWest },
                DirectionUtility.GetDirectionNeighbour(WarDirection.North));
        }
    }
}
