/*
 * Keeps every wall on the board in a dictionary keyed by the unordered pair of cells it separates.
 * It answers whether a wall exists and what level it has, and it applies hits. A hit on a level-1
 * wall removes it from the dictionary at once, while every hit starts a decrement process on the
 * wall. It also toggles each wall's sorting group based on how many blankets cover its two cells.
 * The isolation checks work in row/column terms and treat cells missing from the level layout as
 * walled. Note that points are built as (col, row), so X is the column and Y is the row.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Utils;

namespace Match3
{
    public class WallManager
    {
        /// <summary>
        /// Lookups depend on WallPos treating (a, b) and (b, a) as the same key, both in equality
        /// and in hash code.
        /// </summary>
        readonly Dictionary<WallPos, Wall> _walls;

        public WallManager(int width, int height, ILevelStructure levelStructure)
        {
            _walls = LevelInitializeHelper.InitializeWalls(width, height, levelStructure);
        }

        public bool HaveWalls() => _walls.Count > 0;

        public bool HasWallBetweenCells(IPoint pos1, IPoint pos2)
        {
            var wallPos = new WallPos(pos1, pos2);

            return HasWall(wallPos);
        }

        bool HasWall(WallPos wallPos) => _walls.ContainsKey(wallPos);

        Wall GetWall(WallPos wallPos) => _walls.TryGetValue(wallPos, out var wall) ? wall : null;

        public int GetWallLevelBetweenCells(IPoint pos1, IPoint pos2)
        {
            var wallPos = new WallPos(pos1, pos2);
            var wall = GetWall(wallPos);
            // No wall reads as level 0, so callers can use this method to test for a wall as well
            // as to read its level.
            return wall == null ? 0 : wall.level;
        }

        public void HitWallBetweenCells(IPoint pos1, IPoint pos2)
        {
            var wallPos = new WallPos(pos1, pos2);

            if (!HasWall(wallPos))
            {
                return;
            }

            var wall = _walls[wallPos];

            // A level-1 wall leaves the dictionary before its decrement process starts, so later
            // queries see no wall straight away. Higher levels stay, and the process lowers the
            // same Wall object.
            if (wall.level == 1)
            {
                _walls.Remove(wallPos);
            }

            M3Core.Instance.ProcessManager.StartLogicProcess(new DecrementWallLevel_LogicProcess(wall));
        }

        public void HandleWallsWithBlanketsSorting()
        {
            foreach (var wall in _walls)
            {
                var pos1 = wall.Key.Pos1;
                var pos2 = wall.Key.Pos2;
                var count = M3Core.Instance.BlanketManager.GetBlanketsCountAtPositions(pos1, pos2);

                // The sorting group is on only when exactly one blanket covers the two cells; zero
                // or two blankets turn it off.
                wall.Value.linker.sortingGroup.enabled = count == 1;
            }
        }
        
        /// <summary>
        /// True when any of four side pairs is blocked. Each pair needs both sides blocked by a
        /// wall or a missing field, plus at least one real wall. For example, r checks the right
        /// side of cell 1 and the left side of cell 2; if the right wall of cell 1 exists, the
        /// bw/rw-style flag makes the term true.
        /// </summary>
        public bool IsWallIsolatedLeftToRight(int row1, int col1, int row2, int col2)
        {
            var l = IsBottomWalled(row1, col1, out var bw1) && IsRightWalled(row1, col1, out var rw1) && (bw1 || rw1);
            var c = IsTopWalled(row2, col2, out var tw2) && IsLeftWalled(row2, col2, out var lw2) && (tw2 || lw2);
            var r = IsRightWalled(row1, col1, out var rw2) && IsLeftWalled(row2, col2, out var lw1) && (rw2 || lw1);
            var t = IsBottomWalled(row1, col1, out var bw2) && IsTopWalled(row2, col2, out var tw1) && (bw2 || tw1);
            
            return l || c || r || t;
        }
        
        /// <summary>
        /// Mirror of the left-to-right check: cell 1's left side and cell 2's right side take the
        /// place of the right and left sides.
        /// </summary>
        public bool IsWallIsolatedRightToLeft(int row1, int col1, int row2, int col2)
        {
            var l = IsBottomWalled(row1, col1, out var bw1) && IsLeftWalled(row1, col1, out var lw1) && (bw1 || lw1);
            var c = IsTopWalled(row2, col2, out var tw2) && IsRightWalled(row2, col2, out var rw2) && (tw2 || rw2);
            var r = IsLeftWalled(row1, col1, out var lw2) && IsRightWalled(row2, col2, out var rw1) && (lw2 || rw1);
            var t = IsBottomWalled(row1, col1, out var bw2) && IsTopWalled(row2, col2, out var tw1) && (bw2 || tw1);
            
            return l || c || r || t;
        }

        // fields not available are walls for us
        bool FieldIsNotAvailable(int row, int col)
        {
            // IsFieldPresent takes column first, the reverse of this method's parameters.
            return !M3Core.Instance.LevelStructure.GetParams().IsFieldPresent(col, row);
        }

        bool IsLeftWalled(int row, int col, out bool hasWall)
        {
            hasWall = HasVerticalWall(row, col);
            // A vertical wall stored at column col lies between col-1 and col, so it is the left
            // side of this cell.
            return hasWall || FieldIsNotAvailable(row, col - 1);
        }

        bool IsRightWalled(int row, int col, out bool hasWall)
        {
            // The right side of this cell is the vertical wall stored at column col+1.
            hasWall = HasVerticalWall(row, col + 1);
            return hasWall || FieldIsNotAvailable(row, col + 1);
        }

        bool IsTopWalled(int row, int col, out bool hasWall)
        {
            hasWall = HasHorizontalWall(row, col);
            return hasWall || FieldIsNotAvailable(row - 1, col);
        }

        bool IsBottomWalled(int row, int col, out bool hasWall)
        {
            // The bottom side is the horizontal wall stored at row+1, which lies between this row
            // and the one below.
            hasWall =  HasHorizontalWall(row + 1, col);
            return  hasWall || FieldIsNotAvailable(row + 1, col);
        }

        /// <summary>
        /// A horizontal wall at (row, col) separates this cell from the one at row-1 in the same
        /// column.
        /// </summary>
        bool HasHorizontalWall(int row, int col) => HasWallBetweenCells(new IPoint(col, row), new IPoint(col, row - 1));

        bool HasVerticalWall(int row, int col) => HasWallBetweenCells(new IPoint(col, row), new IPoint(col - 1, row));
    }
}
