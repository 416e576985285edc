/*
 * Hides a hint. The logic process does no model work and takes zero time, and its visual process
 * returns the hint's object to the reusable cache as soon as it is entered.
 */
using UnityEngine;

namespace Match3
{
    public class HideHint_LogicProcess : ImmidiateProcessBase
    {
        private readonly Hint _hint;

        public HideHint_LogicProcess(Hint hint)
        {
            _hint = hint;
        }

        protected override void DoOnEnter()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new HideHint_VisualProcess(_hint, ProcessTimer.Duration);
        }
    }

    public class HideHint_VisualProcess : VisualProcessBase
    {
        private readonly Hint _hint;

        public HideHint_VisualProcess(Hint hint, int duration) : base(duration)
        {
            _hint = hint;
        }

        protected override void DoOnEnter()
        {
            // Needs a ReusableObject component on the hint's object; GetComponent returns null
            // otherwise and this call throws.
            _hint.GameObject.GetComponent<ReusableObject>().ReturnToCache();
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }
}
