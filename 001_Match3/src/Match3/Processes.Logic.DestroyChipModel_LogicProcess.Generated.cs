/*
 * Removes a chip's top model, reports it, and starts destroying the whole chip once it has no
 * models left. On exit it requests a fall and an automatic match check.
 */
#nullable enable

namespace Match3
{
    public class DestroyChipModel_LogicProcess : LogicProcessBase
    {
        private readonly ChipModelBase _model;
        private string? _fxName;

        public DestroyChipModel_LogicProcess(ChipModelBase model, string fxName)
        {
            _model = model;
            _fxName = fxName;
        }

        protected override void DoOnEnter()
        {
            SetTimer(0.1f);
            Match3EventManager.OnEvent(new Match3Event_OnColorChipModelDestroyed(_model.rootChip.TopModel));

            // The blanket manager is asked only when level tasks did not collect the model. If
            // either of them collects it, _fxName is cleared so the visual plays no destroy
            // effect.
            bool collected = M3Core.Instance.LevelTasksProgress.OnChipModelDestroyed(_model.rootChip.TopModel);
            if (!collected)
            {
                collected = M3Core.Instance.BlanketManager.OnChipModelDestroyed(_model.rootChip.TopModel);
            }
            if (collected)
            {
                _fxName = null;
            }

            _model.rootChip.RemoveTopModel();
            // An emptied chip is removed by a separate DestroyChip_LogicProcess on the chip's own
            // cell.
            if (_model.rootChip.TopModel == null)
            {
                Cell cell = M3Core.Instance.Grid.GetCell(_model.rootChip.Pos.X, _model.rootChip.Pos.Y);
                M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChip_LogicProcess(cell));
            }
        }

        protected override void DoOnExit()
        {
            M3Core.Instance.FallManager.FallFlag = true;
            M3Core.Instance.MatchManager.NeedCheckMatchReasons.Add(new MatchReason_AutoMatch(new CheckMatchesCondition_True()));
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new DestroyChipModel_VisualProcess(_model.GameObject, _fxName);
        }
    }
}
