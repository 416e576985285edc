/*
 * Builds a per-cell table of born tuners once, from the grid and the level structure, and answers
 * lookups by coordinate. AddBorn writes a tuner into the slot given by its own position and
 * replaces whatever was there.
 */
using System;
using Weldavo.Core.Extensions;

namespace Match3
{
    [Serializable]
    public class BornManager
    {
        public readonly TunerBornBase[,] Borns;

        public BornManager(Grid grid, ILevelStructure levelStructure)
        {
            Borns = LevelInitializeHelper.InitializeBorns(grid, levelStructure);
        }

        public bool IsBorn(int x, int y)
        {
            return Borns[x, y] != null;
        }

        public TunerBornBase GetTunerBorn(int x, int y)
        {
            return Borns[x, y];
        }

        public void AddBorn(TunerBornBase born)
        {
            Borns[born.Pos.X, born.Pos.Y] = born;
        }
    }
}
