/*
 * Resolves a plain three-in-a-row match at once. Each matched cell joins a Match3 hit group around
 * the main point and gets a HitCell process, whose reason carries the cell's extended direction
 * from that point. On exit it raises FallFlag; it creates no bonus and no visual.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Utils;

namespace Match3
{
    public class HandleMatch3_LogicProcess : ImmidiateProcessBase
    {
        private readonly MatchInfo matchInfo;
        private readonly List<Cell> cells;

        public HandleMatch3_LogicProcess(MatchInfo matchInfo)
        {
            this.matchInfo = matchInfo;
            this.cells = new List<Cell>();
            // Cells are resolved from the grid at construction time, in the order of
            // matchInfo.Points.
            foreach (var point in this.matchInfo.Points)
            {
                var cell = M3Core.Instance.Grid.GetCell(point.X, point.Y);
                this.cells.Add(cell);
            }
        }

        protected override void DoOnEnter()
        {
            HitGroupInfo hitGroup = new HitGroupInfo(HitReasonType.Match3, matchInfo.MainPoint);
            List<HitCell_LogicProcess> hitProcesses = new List<HitCell_LogicProcess>();
            foreach (var cell in cells)
            { 
                M3Core.Instance.TournamentManager.AddCellToGroup(cell, ref hitGroup);
                var extDirection = Match3Utils.GetExtendedDirectionTargetBySource(cell.Pos, matchInfo.MainPoint);
                hitProcesses.Add(new HitCell_LogicProcess(cell, new HitReasonMatch3(matchInfo,extDirection), hitGroup));
            }

            // All hit processes are built first and started only after the loop, once every cell
            // has been added to the group.
            hitProcesses.Do(a => M3Core.Instance.ProcessManager.StartLogicProcess(a));
        }           

        protected override void DoOnExit()
        {
            M3Core.Instance.FallManager.FallFlag = true;
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return default;
        }
    }
}
