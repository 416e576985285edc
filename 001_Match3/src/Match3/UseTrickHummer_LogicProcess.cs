/*
 * Applies the hammer trick to one cell. It registers the cell in a hit group, hits it after a
 * fixed attack delay, and then sends a spoon wave to every other static fallable chip. Each wave
 * is delayed by the chip's distance from the target, so the wave spreads outward in rings. The
 * visual process plays the hammer effect for one second's worth of frames.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Match3
{
    public class UseTrickHummer_LogicProcess : ImmidiateProcessBase
    {
        private readonly Cell _cell;

        public UseTrickHummer_LogicProcess(Cell cell)
        {
            _cell = cell;
        }

        protected override void DoOnEnter()
        {
            var hitGroupInfo = new HitGroupInfo(HitReasonType.TrickHummer, _cell.Pos);
            // hitGroupInfo is passed by ref so that the group data written by the tournament
            // manager is carried into the hit process below.
            M3Core.Instance.TournamentManager.AddCellToGroup(_cell, ref hitGroupInfo);

            const float lightningAttackTime = 0.58f;
            var hitReason = new HitReasonTrickHammer();
            HitCell_LogicProcess process = new HitCell_LogicProcess(_cell, hitReason, hitGroupInfo);
            M3Core.Instance.ProcessManager.StartLogicProcessWithDelay(process, lightningAttackTime);

            const float spoonWaveTime = 0.08f;
            var chips = M3Core.Instance.Grid.GetChipsByFunc(a => a.IsStaticFallable());
            // The target's own chip gets the direct hit rather than a wave.
            chips.Remove(_cell.Chip);
            
            foreach (var chip in chips)
            {
                // The distance is the larger of the two axis differences, so all eight neighbours
                // count as distance 1.
                int manhattanDistance = Mathf.Max(Mathf.Abs(_cell.Pos.X - chip.Pos.X), Mathf.Abs(_cell.Pos.Y - chip.Pos.Y));
                // Example: distance 1 gives 0.58s and distance 3 gives 0.58 + 0.16 = 0.74s. Max(0,
                // ...) keeps a distance of 0 from starting before the hit.
                float delay = lightningAttackTime + Mathf.Max(0f, spoonWaveTime * (manhattanDistance-1));
                M3Core.Instance.ProcessManager.StartLogicProcessWithDelay(
                    new SpoonWave_LogicProcess(chip, manhattanDistance, 0.4f), delay);
            }
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new UseTrickHummer_VisualProcess(_cell.Pos, FrameManager.TimeToFrames(1.0f));
        }
    }
}
