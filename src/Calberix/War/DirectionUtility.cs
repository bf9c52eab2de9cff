/*
 * Counts steps around an eight-position ring of WarDirection values and picks the target nearest a
 * source. Each enum value is cast to int and wrapped by 8, so the code depends on the directions
 * holding the positions 0 to 7 in ring order. SearchClockwise and SearchAntiClockwise count steps
 * in one direction. Both ClosestDirection overloads use those counts to pick the target with the
 * fewest steps, either in one fixed direction or in whichever direction is shorter.
 * GetDirectionNeighbour returns a direction together with its two adjacent directions.
 */
using System;
using UnityEngine;
namespace Calberix.War
{
    public class DirectionUtility
    {
        //Clockwise = 1, antiClockwise = -1, closest = 0
        public static WarDirection ClosestDirection(WarDirection sourceDirection, WarDirection[] TargetDirections, int clockwise, WarDirection[] ignoredDirection = null)
        {
            // Picks the entry of TargetDirections reached in the fewest steps from sourceDirection
            // and skips any entry listed in ignoredDirection. Any clockwise value other than 1 or
            // -1 uses the shorter of the two directions. Ties keep the earlier array entry,
            // because only a strictly smaller distance replaces the current best. If the array is
            // empty or every entry is ignored, sourceDirection comes back unchanged.
            WarDirection closestDirection = sourceDirection;
            int closestDistance = int.MaxValue;

            // Example with source 1 and targets {3, 6}. Clockwise gives 2 and 5 steps, so 3 wins.
            // Anticlockwise gives 6 and 3 steps, so 6 wins. Shortest takes min(2,6)=2 and
            // min(5,3)=3, so 3 wins.
            if (clockwise == 1)
            {
                for (int i = 0; i < TargetDirections.Length; i++)
                {
                    if (ignoredDirection != null && Array.Exists(ignoredDirection, x => x == TargetDirections[i]))
                        continue;
                    // A target equal to the source scores 8, a full turn, so it wins only when no
                    // other target remains.
                    int currDistance = SearchClockwise(sourceDirection, TargetDirections[i]);

                    if (currDistance < closestDistance)
                    {
                        closestDirection = TargetDirections[i];
                        closestDistance = currDistance;
                    }
                }
            }
            else if (clockwise == -1)
            {
                for (int i = 0; i < TargetDirections.Length; i++)
                {
                    if (ignoredDirection != null && Array.Exists(ignoredDirection, x => x == TargetDirections[i]))
                        continue;
                    int currDistance = SearchAntiClockwise(sourceDirection, TargetDirections[i]);

                    if (currDistance < closestDistance)
                    {
                        closestDirection = TargetDirections[i];
                        closestDistance = currDistance;
                    }
                }
            }
            else
            {
                for (int i = 0; i < TargetDirections.Length; i++)
                {
                    if (ignoredDirection != null && Array.Exists(ignoredDirection, x => x == TargetDirections[i]))
                        continue;

                    // In shortest mode an exact match returns at once, before either search runs.
                    if (TargetDirections[i] == sourceDirection)
                        return sourceDirection;

                    int clockwiseDistance = SearchClockwise(sourceDirection, TargetDirections[i]);
                    int antiClockwiseDistance = SearchAntiClockwise(sourceDirection, TargetDirections[i]);

                    int currDistance = Mathf.Min(clockwiseDistance, antiClockwiseDistance);

                    if (currDistance == 0)
                        return TargetDirections[i];

                    if (currDistance < closestDistance)
                    {
                        closestDirection = TargetDirections[i];
                        closestDistance = currDistance;
                    }
                }
            }

            return closestDirection;
        }

        /// <summary>
        /// Shortest-direction variant with no ignore list. It starts from WarDirection.None instead
        /// of the source, so an empty array returns None.
        /// </summary>
        public static WarDirection ClosestDirection(WarDirection sourceDirection, WarDirection[] TargetDirections)
        {
            WarDirection closestDirection = WarDirection.None;
            int closestDistance = int.MaxValue;

            for (int i = 0; i < TargetDirections.Length; i++)
            {
                if (sourceDirection == TargetDirections[i])
                    return TargetDirections[i];

                int clockwiseDistance = SearchClockwise(sourceDirection, TargetDirections[i]);
                int antiClockwiseDistance = SearchAntiClockwise(sourceDirection, TargetDirections[i]);

                int currDistance = Mathf.Min(clockwiseDistance, antiClockwiseDistance);

                if (currDistance == 0)
                    return TargetDirections[i];

                if (currDistance < closestDistance)
                {
                    closestDirection = TargetDirections[i];
                    closestDistance = currDistance;
                }
            }

            return closestDirection;
        }

        /// <summary>
        /// Steps down the ring, wrapping below 0 back to the top. For example, from 1 to 7, step 1
        /// gives index 0 and step 2 gives -1, which wraps to 7, so the result is 2. Counting starts
        /// at 1, so a target equal to the source is found only after a full turn of 8 steps. The
        /// loop ends only when the target's index comes up, so both values must lie in 0 to 7.
        /// </summary>
        static int SearchAntiClockwise(WarDirection sourceDirection, WarDirection TargetDirection)
        {
            int distance = 1;

            bool findResult = false;

            while (!findResult)
            {
                int index = (int)sourceDirection - distance;

                // For an in-range target the distance never passes 8, so the index stays at or
                // above -8 and adding 8 once is enough.
                if (index < 0)
                    index = 8 + index;

                if ((int)TargetDirection == index)
                    findResult = true;
                else
                    distance++;
            }

            return Mathf.Abs(distance);
        }

        /// <summary>
        /// Steps up the ring using modulo 8. For example, from 6 to 1 the indices are 7, then 8 % 8
        /// = 0, then 9 % 8 = 1, so the result is 3. A target equal to the source likewise returns
        /// 8.
        /// </summary>
        static int SearchClockwise(WarDirection sourceDirection, WarDirection TargetDirection)
        {
            int distance = 1;

            bool findResult = false;

            while (!findResult)
            {
                int index = (int)sourceDirection + distance;
                index %= 8;

                if ((int)TargetDirection == index)
                    findResult = true;
                else
                    distance++;
            }

            return distance;
        }

        /// <summary>
        /// Returns a new three-element array each call, holding the source and its two neighbours.
        /// Every value not matched in the earlier branches, NorthWest included, falls through to
        /// the last branch.
        /// </summary>
        public static WarDirection[] GetDirectionNeighbour(WarDirection sourceDirection)
        {
            if (sourceDirection == WarDirection.North)
                return new WarDirection[] { WarDirection.North, WarDirection.NorthEast, WarDirection.NorthWest };
            else if (sourceDirection == WarDirection.NorthEast)
                return new WarDirection[] { WarDirection.North, WarDirection.NorthEast, WarDirection.East };
            else if (sourceDirection == WarDirection.East)
                return new WarDirection[] { WarDirection.NorthEast, WarDirection.East, WarDirection.SouthEast };
            else if (sourceDirection == WarDirection.SouthEast)
                return new WarDirection[] { WarDirection.East, WarDirection.SouthEast, WarDirection.South };
            else if (sourceDirection == WarDirection.South)
                return new WarDirection[] { WarDirection.SouthEast, WarDirection.South, WarDirection.SouthWest };
            else if (sourceDirection == WarDirection.SouthWest)
                return new WarDirection[] { WarDirection.South, WarDirection.SouthWest, WarDirection.West };
            else if (sourceDirection == WarDirection.West)
                return new WarDirection[] { WarDirection.SouthWest, WarDirection.West, WarDirection.NorthWest };
            else
                return new WarDirection[] { WarDirection.West, WarDirection.NorthWest, WarDirection.North };
        }
    }
}
