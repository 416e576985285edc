/*
 * Keeps a grid-shaped array of jam tiles with one slot per cell, filled from the level structure
 * at construction. New jams go only into empty cells, the cheat removal empties a cell and returns
 * what was there, and the level task counts the filled slots.
 */
using Weldavo.Core;
using Weldavo.Match3;
using System;

namespace Match3
{
    public class JamManager
    {
        private readonly TunerJam[,] _tunerJam;

        public JamManager(Grid grid, ILevelStructure levelStructure)
        {
            _tunerJam = LevelInitializeHelper.InitializeTunerJam(grid, levelStructure);
        }

        public bool JamExists(IPoint pos)
        {
            // Indexes by X then Y with no bounds check, so pos must lie inside the grid.
            return _tunerJam[pos.X, pos.Y] != null;
        }

        public TunerJam CreateJam(IPoint pos)
        {
            // A second jam at the same cell is not allowed; the call throws instead of
            // overwriting.
            if (JamExists(pos))
                throw new Exception("CreateJam error - already exists");
            var newJam = new TunerJam(pos);
            _tunerJam[pos.X, pos.Y] = newJam;
            return newJam;
        }

        public TunerJam CheatRemoveJam(IPoint pos)
        {
            var jam = _tunerJam[pos.X, pos.Y];
            _tunerJam[pos.X, pos.Y] = null;
            return jam;
        }

        public int GetJamAmountForLevelTask()
        {
            int cnt = 0;
            TunerJam[,] tunerJam = _tunerJam;
            // GetUpperBound returns the last valid index, which is why the loops below compare
            // with <=.
            int rows = tunerJam.GetUpperBound(0);
            int columns = tunerJam.GetUpperBound(1);
            for (int row = tunerJam.GetLowerBound(0); row <= rows; row++)
            {
                for (int col = tunerJam.GetLowerBound(1); col <= columns; col++)
                {
                    if (tunerJam[row, col] != null)
                        cnt++;
                }
            }
            return cnt;
        }
    }
}
