/*
 * Pairs a donut box hit logic process, which has zero duration, does nothing on entry or exit and
 * creates no visual, with a visual process that briefly squashes the box's object.
 */
using UnityEngine;

namespace Match3
{
    public class HitDonutBox_LogicProcess : ImmidiateProcessBase
    {
        private readonly ChipModelDonutBox donutBox;

        public HitDonutBox_LogicProcess(ChipModelDonutBox donutBox)
        {
            this.donutBox = donutBox;
        }

        protected override void DoOnEnter()
        {
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return null;
        }
    }

    public class HitDonutBox_VisualProcess : VisualProcessBase
    {
        private readonly ChipModelDonutBox donutBox;

        public HitDonutBox_VisualProcess(ChipModelDonutBox donutBox, int duration) : base(duration)
        {
            this.donutBox = donutBox;
        }

        protected override void DoOnEnter()
        {
        }

        public override void OnUpdate()
        {
            // Progress is mirrored around 0.5, so p rises to 0.5 and falls back. With Lerp(1, 0.7,
            // p) the scale dips to 0.85 at the midpoint and returns to 1, so Progress 0.25 and
            // 0.75 both give 0.925.
            float p = Progress;
            if (p > 0.5f)
            {
                p = 1 - p;
            }

            if (donutBox != null && donutBox.GameObject != null)
            {
                donutBox.GameObject.transform.localScale = Vector3.one * Mathf.Lerp(1f, 0.7f, p);
            }

        }

        public override void OnExit()
        {
        }
    }
}
