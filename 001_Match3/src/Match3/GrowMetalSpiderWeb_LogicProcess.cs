/*
 * Spreads metal spider webs and raises the level of existing ones, doing at most two actions per
 * run: two new webs, one new web plus one increment, or two increments. DoOnEnter gathers
 * candidate neighbours and incrementable webs, replaces the chosen chips through DoGrow, starts
 * IncrementModelLevel processes and sets a 0.35 second timer. The cells stored in
 * _cellsForCreateNew are shared with CreateVisualProcess, which animates only those new webs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Utils;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Match3
{
    public class GrowMetalSpiderWeb_LogicProcess : LogicProcessBase
    {
        /// <summary>
        /// Filled only in DoOnEnter; its count decides whether a visual is made.
        /// </summary>
        private readonly List<Cell> _cellsForCreateNew;
        private bool _needCreateNew;
        private bool _needIncrement;
        
        public GrowMetalSpiderWeb_LogicProcess()
        {
            _cellsForCreateNew = new List<Cell>();
        }

        protected override void DoOnEnter()
        {
            // Each chip matched here is later cast through TopModel to ChipModelMetalSpiderWeb, so
            // the predicate must accept only such chips or the cast throws.
            var spiderwebs_ = M3Core.Instance.Grid.GetChipsByFunc(chip => chip.CanGenerateMetalSpiderWeb());
            List<Chip> neigbours = new List<Chip>();
            foreach (var chip in spiderwebs_)
            {
                var neigbours_ = M3Core.Instance.Grid.GetAvailableNeigboursWithChip(chip.Pos);
                foreach (var neigbour_ in neigbours_)
                {
                    // The Contains check keeps a chip that touches two webs from being listed
                    // twice.
                    if (neigbour_.IsValidForBeingReplacedBySpiderWeb() && !neigbours.Contains(neigbour_))
                        neigbours.Add(neigbour_);
                }
            }

            var spiderWebToIncrement =
                spiderwebs_.Where(c => ((ChipModelMetalSpiderWeb) c.TopModel).CanIncrementLevel()).ToList();

            _needCreateNew = neigbours.Count > 0;
            _needIncrement = spiderWebToIncrement.Count > 0;
            
            if (_needCreateNew)
            {
                neigbours.Shuffle(M3Core.Instance.Random);
                var chip = neigbours[0];
                var cell = M3Core.Instance.Grid.GetCell(chip.Pos.X, chip.Pos.Y);
                _cellsForCreateNew.Add(cell);
                // A second new web is added only when nothing can be incremented. For example, 3
                // candidates and 0 incrementable webs give two new webs, while 3 candidates and 2
                // incrementable webs give one new web and one increment.
                if (!_needIncrement && neigbours.Count > 1)
                {
                    chip = neigbours[1];
                    var cell2 = M3Core.Instance.Grid.GetCell(chip.Pos.X, chip.Pos.Y);
                    _cellsForCreateNew.Add(cell2);
                }
                DoGrow(_cellsForCreateNew);
            }
            
            if (_needIncrement)
            {
                if (_needCreateNew)
                {
                    // When a new web was placed, the increment goes to the incrementable web
                    // closest to the first new cell; FirstOrDefault cannot be null here because
                    // _needIncrement means the list is not empty.
                    var nearestChipToNewComponent = spiderWebToIncrement.OrderBy(c => IPoint.Distance(c.Pos, _cellsForCreateNew[0].Pos)).FirstOrDefault();
                    ChipModelMetalSpiderWeb nearestSpiderWeb = (ChipModelMetalSpiderWeb) nearestChipToNewComponent.TopModel;
                    M3Core.Instance.ProcessManager.StartLogicProcess(new IncrementModelLevel_LogicProcess(nearestSpiderWeb));
                }
                else
                {
                    // With no new web, up to two randomly chosen webs are incremented, or only one
                    // if just one qualifies.
                    spiderWebToIncrement.Shuffle(M3Core.Instance.Random);
                    var chip = spiderWebToIncrement[0];
                    M3Core.Instance.ProcessManager.StartLogicProcess(new IncrementModelLevel_LogicProcess((ChipModelMetalSpiderWeb) chip.TopModel));
                    if (spiderWebToIncrement.Count > 1)
                    {
                        chip = spiderWebToIncrement[1];
                        M3Core.Instance.ProcessManager.StartLogicProcess(new IncrementModelLevel_LogicProcess((ChipModelMetalSpiderWeb) chip.TopModel));
                    }
                }    
            }
            
            // The timer is set on every path, even when nothing grew.
            SetTimer(0.35f);
        }

        private void IncrementMetalSpiderWeb(ChipModelMetalSpiderWeb model)
        {
            
        }

        protected override void DoOnExit()
        {
           
        }

        private void DoGrow(List<Cell> cells)
        {
            foreach (var cell in cells)
            {
                // The old chip is destroyed through its own process before a level 1 metal web is
                // created in the same cell, and level task progress is told once for each new web.
                M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChip_LogicProcess(cell));
                LogicFactory.CreateChipMetalSpiderWeb(1,cell);
                M3Core.Instance.LevelTasksProgress.OnSpiderWebCreated();
            }
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            // No new cells means no grow animation; default is null for this reference type.
            if (_cellsForCreateNew.Count == 0)
                return default;
            return new GrowMetalSpiderWeb_VisualProcess(_cellsForCreateNew, ProcessTimer.Duration);
        }
    }
}
