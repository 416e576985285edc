/*
 * Spreads wax from wax generators and raises existing tuner levels in one immediate step, with no
 * timer and no visual. DoOnEnter reads generator positions from the wax manager and finds
 * neighbouring positions where wax may grow. It also finds generators whose own chip accepts more
 * wax. It then starts GenerateNewTunerWax and IncrementTunerWaxLevel processes. As with the metal
 * spider web growth, at most two actions happen: two new tuners, one new tuner plus one increment,
 * or two increments.
 */
using System.Collections.Generic;
using System.Linq;
using Utils;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Match3
{
    public class GrowWax_LogicProcess : ImmidiateProcessBase
    {
        private bool _needCreateNew;
        private bool _needIncrement;
        protected override void DoOnEnter()
        {
            var waxes = M3Core.Instance.OnGridStableManagers.WaxManager.GetAllWaxGenerators();
            // No generators means there is nothing to spread from, so the run ends with no
            // changes.
            if (waxes.Count == 0)
            {
                return;
            }

            List<IPoint> freeCells = new List<IPoint>();
            foreach (var pos in waxes)
            {
                var neigbours_ = M3Core.Instance.Grid.GetAvailableNeigboursWithChip(pos);
                foreach (var neigbour_ in neigbours_)
                {
                    // A position qualifies when its chip allows wax under it, no tuner is there
                    // yet, and it was not already listed through another generator.
                    if (neigbour_.IsValidForGrowWaxUnderMe() && !M3Core.Instance.OnGridStableManagers.WaxManager.TunerExists(neigbour_.Pos) && !freeCells.Contains(neigbour_.Pos))
                        freeCells.Add(neigbour_.Pos);
                }
            }
            
            var tunerToIncrement =
                waxes.Where(c =>
                {
                    // The generator cell's chip may be null; such generators are left out and
                    // never incremented.
                    var chip = M3Core.Instance.Grid.GetCell(c.X, c.Y).Chip;
                    return chip != null && chip.IsValidForGrowWaxOnMe();
                }).ToList();
            
            _needCreateNew = freeCells.Count > 0;
            _needIncrement = tunerToIncrement.Count > 0;
            // The initial value is a placeholder. The distance sort reads this only when a new
            // tuner was placed, and it then holds the first new position, because a second one is
            // placed only when no increment follows.
            IPoint cellForNew = new IPoint(0,0);
            
            if (_needCreateNew)
            {
                freeCells.Shuffle(M3Core.Instance.Random);
                cellForNew = freeCells[0];
                M3Core.Instance.ProcessManager.StartLogicProcess(new GenerateNewTunerWax_LogicProcess(cellForNew));
                if (!_needIncrement && freeCells.Count > 1)
                {
                    cellForNew = freeCells[1];
                    M3Core.Instance.ProcessManager.StartLogicProcess(new GenerateNewTunerWax_LogicProcess(cellForNew));
                }
            }

            if (_needIncrement)
            {
                if (_needCreateNew)
                {
                    // The generator nearest to the new tuner is incremented. For example,
                    // generators at (0,0) and (4,0) with new wax at (3,0) pick (4,0).
                    var waxNearest =tunerToIncrement.OrderBy(c => IPoint.Distance(c,cellForNew)).FirstOrDefault();
                    M3Core.Instance.ProcessManager.StartLogicProcess(new IncrementTunerWaxLevel_LogicProcess(waxNearest));
                }
                else
                {
                    // With no new wax, one or two randomly chosen generators are incremented,
                    // depending on how many qualify.
                    tunerToIncrement.Shuffle(M3Core.Instance.Random);
                    var waxNearest =tunerToIncrement[0];
                    M3Core.Instance.ProcessManager.StartLogicProcess(new IncrementTunerWaxLevel_LogicProcess(waxNearest));
                    if (tunerToIncrement.Count > 1)
                    {
                        waxNearest =tunerToIncrement[1];
                        M3Core.Instance.ProcessManager.StartLogicProcess(new IncrementTunerWaxLevel_LogicProcess(waxNearest));
                    }
                }    
            }
        }

        protected override void DoOnExit()
        {
            
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return default;
        }
    }
}
