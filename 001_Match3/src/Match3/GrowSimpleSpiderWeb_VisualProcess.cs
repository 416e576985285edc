/*
 * Grows a single new simple spider web from scale zero to full size, following the shared grow
 * curve over the process duration and snapping to full scale on exit.
 */
using UnityEngine;

namespace Match3
{    
    public class GrowSimpleSpiderWeb_VisualProcess : VisualProcessBase
    {
        private readonly Chip _chip;
        public GrowSimpleSpiderWeb_VisualProcess(Chip chip, int duration) : base(duration)
        {
            _chip = chip;
        }

        protected override void DoOnEnter()
        {
            // The visual must be built here, because OnUpdate and OnExit read _chip.GameObject.
            var go = VisualFactory.CreateVisualChip(_chip, false);
            go.transform.localScale = Vector3.zero;
        }

        public override void OnUpdate()
        {
            var value = Utils.Constants.Instance.SpiderWebGrowCurve.Evaluate(Progress);
            var go = _chip.GameObject;
            go.transform.localScale = Vector3.one * value;
        }

        public override void OnExit()
        {
            var go = _chip.GameObject;
            go.transform.localScale = Vector3.one;
        }
    }
}
