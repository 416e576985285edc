/*
 * Spreads one simple spider web per run. DoOnEnter collects the neighbours of webs that can
 * generate, picks one at random, destroys its chip and creates a simple web there, then sets a
 * 0.35 second timer. CreateVisualProcess animates that single cell.
 */
using System.Collections.Generic;
using Utils;

namespace Match3
{
    public class GrowSimpleSpiderWeb_LogicProcess : LogicProcessBase
    {
        /// <summary>
        /// Stays null when no candidate exists, which also stops a visual from being made.
        /// </summary>
        private Cell _cell;

        public GrowSimpleSpiderWeb_LogicProcess()
        {
        }

        protected override void DoOnEnter()
        {
            var spiderwebs_ = M3Core.Instance.Grid.GetChipsByFunc(chip => chip.CanGenerateSimpleSpiderWeb());
            List<Chip> neigbours = new List<Chip>();
            foreach (var chip in spiderwebs_)
            {
                var neigbours_ = M3Core.Instance.Grid.GetAvailableNeigboursWithChip(chip.Pos);
                foreach (var neigbour_ in neigbours_)
                {
                    // There is no duplicate check here, so a chip bordering two webs appears in
                    // the list once for each web.
                    if (neigbour_.IsValidForBeingReplacedBySpiderWeb())
                        neigbours.Add(neigbour_);
                }
            }

            if (neigbours.Count == 0)
            {
                // A zero timer ends the process at once when there is nowhere to grow; _cell stays
                // null.
                SetTimer(0);
                return;
            }
            
            neigbours.Shuffle(M3Core.Instance.Random);
            var chip_ = neigbours[0];
            
            _cell = M3Core.Instance.Grid.GetCell(chip_.Pos.X, chip_.Pos.Y);
            DoGrow(_cell);
			
            SetTimer(0.35f);
        }

        protected override void DoOnExit()
        {
           
        }

        private void DoGrow(Cell cell)
        {
            // Same order as the metal variant: the destroy process starts first, then the new web
            // chip is created and task progress is updated.
            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChip_LogicProcess(cell));
            LogicFactory.CreateChipSpiderWebSimple(cell);
            M3Core.Instance.LevelTasksProgress.OnSpiderWebCreated();
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            if (_cell == null)
                return default;
            return new GrowSimpleSpiderWeb_VisualProcess(_cell.Chip, ProcessTimer.Duration);
        }
    }
}
