/*
 * Opens one side of a bonus-box chip model in the direction it was hit from. The logic step
 * unlocks that side on the model on entry and finishes at once. The paired visual then sets the
 * matching side of the box's linker to its unlocked state when it starts.
 */
using UnityEngine;

namespace Match3
{
    public class BonusBoxUnlockSide_LogicProcess : ImmidiateProcessBase
    {
        private readonly ChipModelBonusBox _model;
        private readonly Direction _hitDir;
    
        public BonusBoxUnlockSide_LogicProcess(ChipModelBonusBox model, Direction hitDir)
        {
            _model = model;
            _hitDir = hitDir;
        }

        protected override void DoOnEnter()
        {
            // The model's state changes right away, before the visual shows it.
            _model.UnlockSide(_hitDir);
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            // The model's GameObject is read here, so the model must already have a visual when
            // the visual process is created.
            return new BonusBoxUnlockSide_VisualProcess(_model.GameObject, _hitDir, ProcessTimer.Duration);
        }
    }
    
    public class BonusBoxUnlockSide_VisualProcess : VisualProcessBase
    {
        private readonly GameObject _go;
        private readonly Direction _dir;

        public BonusBoxUnlockSide_VisualProcess(GameObject go, Direction dir, int duration) : base(duration)
        {
            _go = go;
            _dir = dir;
        }

        protected override void DoOnEnter()
        {
            // Passing true shows the given side as unlocked, matching the model change made in the
            // logic step.
            _go.GetComponent<BonusBoxLinker>().SetState(_dir, true);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }
}
