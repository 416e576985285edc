/*
 * Finds a path between two grid cells with an A*-style search over eight neighbours, each step
 * costing 1 and guided by straight-line distance to the target. GetPath drives the open and closed
 * lists, GetWalkableAdjacentSquares asks the caller's checker which neighbours can be entered, and
 * ComputeHScore supplies the distance estimate. The result runs from start to target inclusive, or
 * is null when the target is unreachable or the search goes past maxLength steps.
 */
using System.Collections.Generic;
using System.Linq;

namespace Expeditions.Map.PathFinding
{
    /// <summary>
    /// Search node: G is the summed step weight from the start, H the distance estimate to the
    /// target, and F their sum, used to pick the next node. Length is the step count from the
    /// start, and Parent is the previous node on the best route found so far.
    /// </summary>
    internal class Location
    {
        public int X;
        public int Y;
        public float F;
        public float G;
        public float H;
        public Location Parent;
        public float Weight;
        public int Length;
    }

    public class PathFinding
    {
        public static List<GridPosition> GetPath(GridPosition pos_from, GridPosition pos_to, System.Func<GridPosition, bool> cellAvailabilityChecker, int maxLength)
        {
            Location current = null;
            var start = new Location() {X = pos_from.X, Y = pos_from.Y};
            var target = new Location() {X = pos_to.X, Y = pos_to.Y};
            var openList = new List<Location>();
            var closedList = new List<Location>();
            openList.Add(start);
            
            while (openList.Count > 0)
            {
                // Picks the open node with the lowest F; new nodes are inserted at the front, so
                // the newest one wins a tie.
                float lowest = openList.Min(l => l.F);
                current = openList.First(l => l.F == lowest);

                closedList.Add(current);
                openList.Remove(current);

                // The start has Length 0, so with maxLength 2, popping a cell three steps away
                // ends the whole search and returns null.
                if (current.Length > maxLength)
                {
                    current = null;
                    break;
                }

                // The target can only be in the closed list right after it was popped, so current
                // is the target when this breaks.
                if (closedList.FirstOrDefault(l => l.X == target.X && l.Y == target.Y) != null)
                {
                    break;
                }

                // Only neighbours go through the checker; the start cell itself is never tested.
                var adjacentSquares = GetWalkableAdjacentSquares(current.X, current.Y, cellAvailabilityChecker);
                foreach (var adjacentSquare in adjacentSquares)
                {
                    if (closedList.FirstOrDefault(l => l.X == adjacentSquare.X && l.Y == adjacentSquare.Y) != null)
                    {
                        continue;
                    }

                    if (openList.FirstOrDefault(l => l.X == adjacentSquare.X && l.Y == adjacentSquare.Y) == null)
                    {
                        adjacentSquare.G = current.G + adjacentSquare.Weight;
                        adjacentSquare.H = ComputeHScore(adjacentSquare.X, adjacentSquare.Y, target.X, target.Y);
                        adjacentSquare.F = adjacentSquare.G + adjacentSquare.H;
                        adjacentSquare.Parent = current;
                        adjacentSquare.Length = current.Length + 1;
                        
                        openList.Insert(0, adjacentSquare);
                    }
                    else
                    {
                        var existing = openList.First(l => l.X == adjacentSquare.X && l.Y == adjacentSquare.Y);
                        // Re-parents an open node when reaching it through current gives a lower
                        // F; Weight is always 1 here.
                        if (current.G + existing.Weight + existing.H < existing.F)
                        {
                            existing.G = current.G + existing.Weight;
                            existing.F = existing.G + existing.H;
                            existing.Parent = current;
                            existing.Length = current.Length + 1;
                        }
                    }
                }
            }

            // Reached when the open list ran out without popping the target, or after the
            // maxLength cut-off. If pos_from equals pos_to, the start is the target and a one-cell
            // path is returned.
            if (current == null || current.X != target.X || current.Y != target.Y)
            {
                return null;
            }

            List<GridPosition> result = new List<GridPosition>();

            // Follows Parent links back to the start, inserting at the front so the list reads
            // from start to target.
            while (current != null)
            {
                result.Insert(0, new GridPosition(current.X, current.Y));
                current = current.Parent;
            }

            return result;
        }

        private static List<Location> GetWalkableAdjacentSquares(int x, int y, System.Func<GridPosition, bool> cellAvailabilityChecker)
        {
            // All eight neighbours, diagonals included, cost the same weight of 1. No bounds check
            // is made here, so the checker receives off-grid positions such as (x - 1, y - 1) at a
            // corner and must reject them itself.
            var proposedLocations = new List<Location>()
            {
                new Location {X = x, Y = y - 1, Weight = 1},
                new Location {X = x, Y = y + 1, Weight = 1},
                new Location {X = x - 1, Y = y, Weight = 1},
                new Location {X = x + 1, Y = y, Weight = 1},
                new Location {X = x - 1, Y = y - 1, Weight = 1},
                new Location {X = x + 1, Y = y - 1, Weight = 1},
                new Location {X = x + 1, Y = y + 1, Weight = 1},
                new Location {X = x - 1, Y = y + 1, Weight = 1},
            };

            return proposedLocations.Where(l =>
            {
                var pos = new GridPosition(l.X, l.Y);
                return cellAvailabilityChecker.Invoke(pos);
            }).ToList();
        }

        /// <summary>
        /// Euclidean distance; for example, from (0,0) to the target (3,4) it is 5.
        /// </summary>
        private static float ComputeHScore(int x, int y, int targetX, int targetY)
        {
            return UnityEngine.Mathf.Sqrt((targetX - x) * (targetX - x) + (targetY - y) * (targetY - y));
        }
    }
}
