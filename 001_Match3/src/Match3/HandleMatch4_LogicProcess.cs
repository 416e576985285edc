/*
 * Resolves a four-chip match over 0.33 seconds. When BonusHelper names a cell, it turns that cell
 * into a bomb bonus of the match color. Matched cells are hit and locked against chips falling
 * into them; the bonus chip is marked protected and borning, and its cell is locked against
 * falling out. DoOnExit removes those marks, raises FallFlag and queues a new match check.
 * CreateVisualProcess clones the chip objects recorded in the constructor for the fly-in
 * animation.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Utils;
using UnityEngine;

namespace Match3
{
    public class HandleMatch4_LogicProcess : LogicProcessBase
    {
        private readonly MatchInfo matchInfo;
        private readonly List<Cell> cells;
        /// <summary>
        /// Recorded in the constructor, before any hit runs, from the chips whose top model allows
        /// the bonus-create animation.
        /// </summary>
        private readonly List<GameObject> gos = new List<GameObject>();
        private Cell _mainCell;
        private bool _needGenerateBonus;

        public HandleMatch4_LogicProcess(MatchInfo matchInfo)
        {
            this.matchInfo = matchInfo;
            this.cells = new List<Cell>();
            foreach (var point in this.matchInfo.Points)
            {
                var cell = M3Core.Instance.Grid.GetCell(point.X, point.Y);
                this.cells.Add(cell);
                if (cell.Chip?.TopModel != null && cell.Chip.TopModel.IsValidForAnimateBonusCreate())
                {
                    gos.Add(cell.Chip.GameObject);
                }
            }
            
            // The timer is set in the constructor, so it is already in place before DoOnEnter
            // runs.
            SetTimer(0.33f);
        }

        protected override void DoOnEnter()
        {
            HitGroupInfo hitGroup = new HitGroupInfo(HitReasonType.Match4l, matchInfo.MainPoint);
            // A null result means no bonus: no chip is created, no marks are added and no visual
            // is made.
            _mainCell = BonusHelper.GetPointToGenerateBonus(matchInfo, cells);
            _needGenerateBonus = _mainCell != null;
            List<HitCell_LogicProcess> hitProcesses = new List<HitCell_LogicProcess>();
            foreach (var cell in cells)
            {
                M3Core.Instance.TournamentManager.AddCellToGroup(cell, ref hitGroup);
                // Each lock added here is cleared in DoOnExit; until then, chips cannot fall into
                // the matched cells.
                cell.AddState(CellState.LOCK_FROM_FALL_IN_ME);
                var extDirection = Match3Utils.GetExtendedDirectionTargetBySource(cell.Pos, matchInfo.MainPoint);
                hitProcesses.Add(new HitCell_LogicProcess(cell,new HitReasonMatch4(matchInfo,extDirection),hitGroup));
            }
            hitProcesses.Do(a => M3Core.Instance.ProcessManager.StartLogicProcess(a));

            if (_needGenerateBonus)
            {
                LogicFactory.CreateBonusBombInCell(_mainCell, CommonUtils.GetChipColor(matchInfo.MatchingValue));
                // Each Add in this block is paired with a Remove in DoOnExit, so the two blocks
                // must stay in step.
                _mainCell.Chip.States.ProtectedFromHit.Add();
                _mainCell.Chip.States.Borning.Add();
                _mainCell.AddState(CellState.LOCK_FROM_FALL_FROM_ME);
                // The event carries the new bonus chip's top model, so it must come after
                // CreateBonusBombInCell.
                Match3EventManager.OnEvent(new Match3Event_OnChipBonusCreated(_mainCell.Chip.TopModel));
            }
        }

        protected override void DoOnExit()
        {
            foreach (var cell in cells)
            {
                cell.RemoveState(CellState.LOCK_FROM_FALL_IN_ME);
            }

            if (_mainCell != null)
            {
                _mainCell.Chip.States.ProtectedFromHit.Remove();
                _mainCell.Chip.States.Borning.Remove();
                _mainCell.RemoveState(CellState.LOCK_FROM_FALL_FROM_ME);
            }

            M3Core.Instance.FallManager.FallFlag = true;
            // Queues an automatic match check with an always-true condition once the match is
            // resolved.
            M3Core.Instance.MatchManager.NeedCheckMatchReasons.Add(new MatchReason_AutoMatch(new CheckMatchesCondition_True()));
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            if (!_needGenerateBonus)
                return default;
            
            var clonedGos = new List<GameObject>();
            foreach (var go in gos)
            {
                // Clones give the animation its own objects, which it destroys on exit without
                // touching the chips' own objects.
                var cloned = ResourcesHelper.CloneGameObject(go);
                clonedGos.Add(cloned);
            }
            
            // The fly-in lasts 0.1 seconds, converted to frames.
            return new HandleMatch4_VisualProcess(clonedGos, _mainCell.Pos, cells, FrameManager.TimeToFrames(0.1f));
        }
    }
}
