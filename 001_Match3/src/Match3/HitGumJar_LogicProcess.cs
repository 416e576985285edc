/*
 * Gives a gum jar a short pulse when hit: the zero-duration logic process does no model work and
 * creates a visual of duration 8 that scales the jar's object down and back up.
 */
using UnityEngine;

namespace Match3
{
    public class HitGumJar_LogicProcess : ImmidiateProcessBase
    {
        private readonly ChipModelGumJar gumJar;

        public HitGumJar_LogicProcess(ChipModelGumJar gumJar)
        {
            this.gumJar = gumJar;
        }

        protected override void DoOnEnter()
        {
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new HitGumJar_VisualProcess(gumJar, 8);
        }
    }

    public class HitGumJar_VisualProcess : VisualProcessBase
    {
        private readonly ChipModelGumJar gumJar;

        public HitGumJar_VisualProcess(ChipModelGumJar gumJar, int duration) : base(duration)
        {
            this.gumJar = gumJar;
        }

        protected override void DoOnEnter()
        {
        }

        public override void OnUpdate()
        {
            // Mirroring Progress above 0.5 makes the scale symmetric: it falls from 1 to 0.85 at
            // the midpoint and returns to 1, so Progress 0.2 and 0.8 both give 0.94. A null model
            // or object skips the update.
            float p = Progress;
            if (p > 0.5f)
            {
                p = 1 - p;
            }

            if (gumJar != null && gumJar.GameObject != null)
            {
                gumJar.GameObject.transform.localScale = Vector3.one * Mathf.Lerp(1f, 0.7f, p);
            }

        }

        public override void OnExit()
        {
        }
    }
}
