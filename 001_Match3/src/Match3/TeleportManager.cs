/*
 * Looks up teleports by the grid cell where chips enter or leave them, using two grid-sized arrays
 * filled once from the level structure. Lookups outside the current M3Core grid return null
 * instead of indexing the arrays. HaveTeleports scans both arrays for a teleport of the visible
 * kind.
 */
namespace Match3
{
    public class TeleportManager
    {
        /// <summary>
        /// Indexed [x, y]; null where no teleport has its entry in that cell.
        /// </summary>
        private readonly TunerTeleportBase[,] _teleportsByIn;
        private readonly TunerTeleportBase[,] _teleportsByOut;

        public TeleportManager(Grid grid, ILevelStructure levelStructure)
        {
            _teleportsByIn = new TunerTeleportBase[grid.Width, grid.Height];
            _teleportsByOut = new TunerTeleportBase[grid.Width, grid.Height];
            LevelInitializeHelper.InitializeTeleports(grid, levelStructure, _teleportsByIn, _teleportsByOut);
        }

        public TunerTeleportBase GetTeleportByInPoint(IPoint pos)
        {
            if (!M3Core.Instance.Grid.IsInGridBounds(pos.X, pos.Y)) return null;
            return _teleportsByIn[pos.X, pos.Y];
        }

        public TunerTeleportBase GetTeleportByOutPoint(IPoint pos)
        {
            if (!M3Core.Instance.Grid.IsInGridBounds(pos.X, pos.Y)) return null;
            return _teleportsByOut[pos.X, pos.Y];
        }
        
        /// <summary>
        /// True for a teleport of any subtype at either end.
        /// </summary>
        public bool IsTeleportExists(IPoint pos)
        {
            return GetTeleportByInPoint(pos) != null || GetTeleportByOutPoint(pos) != null;
        }

        public bool IsTeleportExists(int x, int y)
        {
            var pos = new IPoint(x, y);
            return IsTeleportExists(pos);
        }

        public bool HaveTeleports()
        {
            for (int i = 0; i < _teleportsByIn.GetLength(0); i++)
            {
                for (int j = 0; j < _teleportsByIn.GetLength(1); j++)
                {
                    if(IsVisibleTeleport(_teleportsByIn[i,j]) || IsVisibleTeleport(_teleportsByOut[i,j])) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only the exact type TunerTeleportCommon counts; other subtypes of TunerTeleportBase are
        /// treated as not visible.
        /// </summary>
        private bool IsVisibleTeleport(TunerTeleportBase teleport)
        {
            return teleport != null && teleport.GetType() == typeof(TunerTeleportCommon);
        }
    }
}
