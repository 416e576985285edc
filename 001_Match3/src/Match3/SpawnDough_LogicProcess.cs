/*
 * Coats the cell's current chip with a dough model. The chip is captured in the constructor and
 * kept frozen and protected from hits until exit. On enter, a 0.15 second timer starts and a dough
 * of value 1 is added on top through a separate process. An automatic match check is queued.
 */
namespace Match3
{
    public class SpawnDough_LogicProcess : LogicProcessBase
    {
        private readonly Cell targetCell;
        private readonly Chip targetChip;

        /// <summary>
        /// This is only assigned in DoOnEnter, so CreateVisualProcess needs DoOnEnter to have run
        /// first or it passes null.
        /// </summary>
        private ChipModelDough dough;

        public SpawnDough_LogicProcess(Cell targetCell)
        {
            this.targetCell = targetCell;
            // The chip is captured here, so the flags removed on exit belong to this chip even if
            // the cell's chip changes meanwhile.
            targetChip = targetCell.Chip;

            targetChip.States.Freezed.Add();
            targetChip.States.ProtectedFromHit.Add();
        }

        protected sealed override void DoOnEnter()
        {
            const float duration = 0.15f;
            SetTimer(duration);

            dough = new ChipModelDough(targetChip, 1);
            
            M3Core.Instance.ProcessManager.StartLogicProcess(new AddModelOnTop_LogicProcess(targetChip, dough));
            M3Core.Instance.MatchManager.NeedCheckMatchReasons.Add(new MatchReason_AutoMatch(new CheckMatchesCondition_True()));

            if (Utils.Constants.Instance.Match3WithVisual)
            {
                // With visuals on, the dough object starts hidden, while the visual process is
                // built from the same dough model.
                dough.GameObject.SetActive(false);
            }
        }

        protected sealed override void DoOnExit()
        {
            targetChip.States.Freezed.Remove();
            targetChip.States.ProtectedFromHit.Remove();
        }

        protected sealed override VisualProcessBase CreateVisualProcess()
        {
            return new SpawnDoughChip_VisualProcess(dough, ProcessTimer.Duration);
        }
    }
}
