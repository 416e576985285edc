/*
 * Moves a chip one step from a source cell to a target cell as a timed process. The constructor
 * counts the fall on the chip, informs the fall manager, picks the fall speed and takes the
 * duration from the fall manager. DoOnEnter hands the chip reference to the target cell at once,
 * and the visual process, chosen by fall reason, animates the move. On exit the chip stops
 * falling, its position change is reported, the fall manager is flagged and a match check for the
 * chip is queued.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class FallChip_LogicProcess : LogicProcessBase
    {
        private readonly Cell from_cell;
        private readonly Cell to_cell;
        private readonly FallSpeedType _fallSpeedType;
        private readonly FallReason _fallReason;

        public FallChip_LogicProcess(Cell from_cell, Cell to_cell, FallReason fallReason)
        {
            this.from_cell = from_cell;
            this.to_cell = to_cell;
            _fallReason = fallReason;

            // The count is incremented before GetFallType reads it, so a count of 1 here, the
            // first counted fall, gives SLOW.
            from_cell.Chip.ContiniousFallsCount++;
            M3Core.Instance.FallManager.ChipFallStarted(from_cell, to_cell);
            _fallSpeedType = GetFallType(from_cell.Chip, to_cell);
            float duration = M3Core.Instance.FallManager.GetFallTiming(from_cell.Pos);
            SetTimer(duration);
        }

        protected override void DoOnEnter()
        {
            // The chip belongs to the target cell as soon as the process enters. The source cell
            // is empty from then on, even while the visual still shows the chip travelling.
            to_cell.Chip = from_cell.Chip;
            from_cell.Chip = null;
            to_cell.Chip.Pos = to_cell.Pos;
            to_cell.Chip.States.Falling.Add();
            // Marks the source cell so that a chip falling into it next also falls SLOW, through
            // GetFallType's check of HasSlowFallFromMeNow.
            from_cell.Properties.HasSlowFallFromMeNow = _fallSpeedType == FallSpeedType.SLOW;
        }

        protected override void DoOnExit()
        {
            to_cell.Chip.States.Falling.Remove();
            to_cell.Chip.OnChangedPosition();
            from_cell.Properties.HasSlowFallFromMeNow = false;

            M3Core.Instance.FallManager.FallFlag = true;

            // The queued match check is conditioned on this chip not falling, so a chip that keeps
            // falling is not matched mid-chain.
            M3Core.Instance.MatchManager.NeedCheckMatchReasons.Add(new MatchReason_AutoMatch(new CheckMatchesCondition_ChipNotFalling(to_cell.Chip)));
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            switch (_fallReason)
            {
                case FallReason.COMMON:
                    return new FallChip_CommonReason_VisualProcess(to_cell.Chip, from_cell.Pos, to_cell.Chip.Pos, _fallSpeedType, ProcessTimer.Duration);
                case FallReason.TELEPORT:
                    return new FallChip_TeleportReason_VisualProcess(to_cell.Chip, from_cell.Pos, to_cell.Chip.Pos, _fallSpeedType, ProcessTimer.Duration);
                default:
                    throw new Exception("Uknown fall reason type");
            }
        }

        private FallSpeedType GetFallType(Chip chip, Cell toCell)
        {
            if (chip.ContiniousFallsCount == 1 || toCell.Properties.HasSlowFallFromMeNow)
            {
                return FallSpeedType.SLOW;
            }
            else
            {
                return FallSpeedType.NORMAL;
            }
        }
    }
}
