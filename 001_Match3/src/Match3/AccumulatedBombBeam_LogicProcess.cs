/*
 * Waits half a second and then hits the target cell with an accumulated-bomb explosion reason,
 * whose direction comes from the target and start positions. The hit process starts 0.06 s after
 * this one ends and carries the optional follow-up process as its serial successor. The paired
 * visual draws a beam from the start point to the target.
 */
using UnityEngine;

namespace Match3
{
    public class AccumulatedBombBeam_LogicProcess : LogicProcessBase
    {
        private readonly IPoint _startPoint;
        private readonly Cell _targetCell;
        private readonly HitAddons _addons;
        private readonly HitGroupInfo _hitGroup;
        private LogicProcessBase _proc_OnEnd;

        public AccumulatedBombBeam_LogicProcess(IPoint startPoint, Cell targetCell, HitAddons addons, HitGroupInfo hitGroup, LogicProcessBase proc_OnEnd)
        {
            _startPoint = startPoint;
            _targetCell = targetCell;
            _addons = addons;
            _hitGroup = hitGroup;
            _proc_OnEnd = proc_OnEnd;
            // The hit is built and started only in DoOnExit, so this timer is the wait before the
            // target cell takes damage.
            SetTimer(0.5f);
        }

        protected override void DoOnEnter()
        {
        }

        protected override void DoOnExit()
        {
            var reason = new HitReasonAccumulatedBombExplosion(_addons, false, Match3Utils.GetExtendedDirectionTargetBySource(_targetCell.Pos, _startPoint));
            var proc = new HitCell_LogicProcess(_targetCell, reason, _hitGroup);
            
            if (_proc_OnEnd != null)
            {
                // Queued behind the hit rather than started here, so the follow-up runs only once
                // the hit process has finished.
                proc.EnqueueNextSerialProcess(_proc_OnEnd);
            }

            M3Core.Instance.ProcessManager.StartLogicProcessWithDelay(proc, 0.06f);
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            var delay = FrameManager.TimeToFrames(0.6f);
            // Visual length is the logic duration plus 0.6 s worth of frames, so the beam stays
            // visible after the logic step ends.
            return new AccumulatedBombBeam_VisualProcess(_startPoint, _targetCell.Pos, (int)delay, ProcessTimer.Duration + (int)delay);
        }
    }
    
}
