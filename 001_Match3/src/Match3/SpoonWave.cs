/*
 * Plays a short scale pulse on a chip as a purely visual effect. The logic process does nothing on
 * enter or exit and only hands the chip, the radius and the duration, converted from seconds to
 * frames, to the visual process. The visual process grows the chip toward a radius-dependent scale
 * and back, and resets it to 1 on exit.
 */
using UnityEngine;

namespace Match3
{
    public class SpoonWave_LogicProcess : ImmidiateProcessBase
    {
        private readonly Chip chip;
        private readonly int radius;
        private readonly float duration;

        public SpoonWave_LogicProcess(Chip chip, int radius, float duration = 0.4f)
        {
            this.chip = chip;
            this.radius = radius;
            this.duration = duration;
        }

        protected override void DoOnEnter()
        {
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new SpoonWave_VisualProcess(chip, radius, FrameManager.TimeToFrames(duration));
        }
    }

    public class SpoonWave_VisualProcess : VisualProcessBase
    {
        private readonly Vector3 startPos;
        private readonly Transform transform;
        private readonly float maxScale;
        
        public SpoonWave_VisualProcess(Chip chip, int radius, int duration) : base(duration)
        {
            // Without a chip or GameObject, transform stays null and OnUpdate and OnExit do
            // nothing.
            if (chip == null || chip.GameObject == null)
                return;

            transform = chip.GameObject.transform;
            // Radius 1 gives 1.5, radius 2 gives 1.3, and any other value gives 1.15.
            if (radius == 1)
                maxScale = 1.5f;
            else if (radius == 2)
                maxScale = 1.3f;
            else
                maxScale = 1.15f;
        }

        protected override void DoOnEnter()
        {
        }

        public override void OnUpdate()
        {
            if (transform == null)
                return;
            
            var p = Progress;
            // Progress is folded at 0.5 so the scale rises and then falls. With maxScale 1.5 the
            // peak at Progress 0.5 is Lerp(1, 1.5, 0.5) = 1.25, and Progress 0.75 gives the same
            // 1.125 as Progress 0.25.
            if (p > 0.5f)
                p = 1 - p;

            transform.localScale = Vector3.one * Mathf.Lerp(1, maxScale, p);
        }

        public override void OnExit()
        {
            if (transform == null)
                return;
            
            transform.localScale = Vector3.one;
        }
    }
}
