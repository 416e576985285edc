/*
 * Holds the target cell's chip frozen and protected from hits for 0.85 seconds, then swaps it for
 * an accumulated bomb. It destroys the old chip, creates the bomb in the same cell and adds it
 * there. It then notifies the tutorial and grid-stable managers. Its visual process runs for the
 * timer's duration.
 */
namespace Match3
{
    public class SpawnAccumulatedBomb_LogicProcess : LogicProcessBase
    {
        private readonly Cell targetCell;

        public SpawnAccumulatedBomb_LogicProcess(Cell targetCell)
        {
            this.targetCell = targetCell;

            // The flags are set in the constructor, before the process enters, and each Add here
            // is matched by a Remove in DoOnExit.
            targetCell.Chip.States.Freezed.Add();
            targetCell.Chip.States.ProtectedFromHit.Add();
        }

        protected sealed override void DoOnEnter()
        {
            const float duration = 0.85f;
            SetTimer(duration);
        }

        protected sealed override void DoOnExit()
        {
            targetCell.Chip.States.Freezed.Remove();
            targetCell.Chip.States.ProtectedFromHit.Remove();
            
            // The destroy process is started before the add process, so the removal of the old
            // chip is queued ahead of placing the bomb.
            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChip_LogicProcess(targetCell));
            
            Chip accumulatedBombChip = LogicFactory.CreateBonusAccumulatedBombInCell(targetCell);
            M3Core.Instance.ProcessManager.StartLogicProcess(new AddChipToCell_LogicProcess(targetCell, accumulatedBombChip));
            
            M3Core.Instance.TutorialManager.OnAccumulatedBombSpawned(targetCell.Pos);
            M3Core.Instance.OnGridStableManagers.OnAccumulatedBombSpawned();
        }

        protected sealed override VisualProcessBase CreateVisualProcess()
        {
            return new SpawnAccumulatedBomb_VisualProcess(targetCell, ProcessTimer.Duration);
        }
    }
}
