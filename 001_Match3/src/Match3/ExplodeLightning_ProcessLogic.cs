/*
 * Destroys all hittable chips of one colour by sending a chain of lightning beams from the source
 * cell. The first beam starts at the source, and each later one starts at the previous target.
 * Targets are found by a grid scan and shuffled with the core's random source. They are then
 * locked and frozen for a time covering the whole chain before the beams are started one after
 * another. The jam addon is decided once from the source cell, and on exit the fall manager is
 * flagged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utils;

namespace Match3
{
    public class ExplodeLightning_ProcessLogic : LogicProcessBase
    {
        private readonly Cell _main;
        private readonly ChipColor _color;
        private readonly LightningReason _reason;

        public ExplodeLightning_ProcessLogic(IPoint pos, ChipColor color, LightningReason reason)
        {
            _color = color;
            _main = M3Core.Instance.Grid.GetCell(pos.X, pos.Y);
            _reason = reason;
            SetTimer(0.1f);
        }

        protected override void DoOnEnter()
        {
            DestroyChipsOfColor(_color);
        }

        protected override void DoOnExit()
        {
            M3Core.Instance.FallManager.FallFlag = true;
        }

        private void DestroyChipsOfColor(ChipColor color)
        {
            // Jam at the source cell gives every beam in the chain the jam addon.
            HitAddons addons = M3Core.Instance.JamManager.JamExists(_main.Pos) ? HitAddons.Jam : HitAddons.None;

            List<Chip> chipsOfColor = GetChipsOfColorThatCanBeHittedNow(color);
            RandomUtils.Shuffle(chipsOfColor, M3Core.Instance.Random);

            // The lock time covers the whole chain plus slack. With 10 targets and a first fall
            // timing of 0.2 s it is 10*0.08 + 0.5 + 0.2 + 0.1 = 1.6 s.
            float time = chipsOfColor.Count * 0.08f + 0.5f + Constants.Instance.FallTimingByContiniousFallsCount[0] + 0.1f;
            // Make all cells in list LOCK_FROM_FALL
            var cells = new List<Cell>() {_main};
            // The source cell is locked as well as each target's cell.
            cells.AddRange(chipsOfColor.Select(ch => M3Core.Instance.Grid.GetCell(ch.Pos.X, ch.Pos.Y)));
            M3Core.Instance.ProcessManager.StartLogicProcess(new SetCellStateProcess(cells, CellState.LOCK_FROM_FALL_IN_ME, time));

            // The first beam waits one fall timing, and each later beam starts 0.08 s after the
            // previous one.
            float delay = Constants.Instance.FallTimingByContiniousFallsCount[0];
            Cell source = _main; // Start is lightning
            foreach (Chip chip in chipsOfColor)
            {
                // Make chip freezed
                M3Core.Instance.ProcessManager.StartLogicProcess(new SetChipStateProcess(chip, ChipState.FREEZED, time));

                Cell dest = M3Core.Instance.Grid.GetCell(chip.Pos.X, chip.Pos.Y);
                var lightningProcess = new LightningBeam_LogicProcess(source.Pos, dest, addons, _reason);

                M3Core.Instance.ProcessManager.StartLogicProcessWithDelay(lightningProcess, delay);

                delay += 0.08f;
                // Chaining: the next beam starts from this target's position.
                source = dest;
            }
        }

        private List<Chip> GetChipsOfColorThatCanBeHittedNow(ChipColor color)
        {
            var result = new List<Chip>();
            for (int x = 0; x < M3Core.Instance.Grid.Width; x++)
            {
                for (int y = 0; y < M3Core.Instance.Grid.Height; y++)
                {
                    Cell cell = M3Core.Instance.Grid.GetCellSafe(x, y);
                    if (cell != null && cell.Chip != null)
                    {
                        // A chip is taken only if its matching value equals the colour, it is not
                        // protected from hits and it is not on the source cell. An empty result
                        // starts no beams but still locks the source cell.
                        if (cell.Chip.GetMatchingValue() == (int) color && !cell.Chip.States.ProtectedFromHit.Exists() && cell.Pos != _main.Pos)
                        {
                            result.Add(cell.Chip);
                        }
                    }
                }
            }
            return result;
        }
        
        protected override VisualProcessBase CreateVisualProcess()
        {
            return null;
        }
    }
}
